/*
 * Holds one quantity tier of an article's prices as thirty stored values: five price groups, each
 * with a general and a dynamic base, and for each base a price, a discountable flag and a
 * cash-discount flag. GetPrices turns these values into separate Price objects on demand. The
 * article link is kept twice, as an object and as a hashcode column, and the ArticleSummary setter
 * keeps the column in step. Clone copies the price data from one tier to another without touching
 * the link. GetPrices walks the groups in order and hands each value set to CreatePrice, which
 * stamps it with this tier's quantity and article. Every stored property writes through
 * SetPropertyField from StorableBase.
 */
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Prices of an article from a given quantity on: for each of the five price groups a general
    /// and a dynamic price with its discountable and cash-discount flags. Stored in "bulkprices"
    /// and linked to its article by ArticleSummaryHashcode. The article's standard bulk price
    /// (IsArticleStandard) is held in the article's own columns instead.
    /// </summary>
    [StorableClass(TableName = "bulkprices")]
    public class BulkPrice : StorableBase
    {
        /// <summary>
        /// A new tier starts at quantity 1, so until BulkQuantity is changed its prices apply from
        /// the first unit on.
        /// </summary>
        public BulkPrice()
        {
            // Assigned through the property, so the default passes SetPropertyField like any later
            // change.
            BulkQuantity = 1;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the quantity default of 1 is in place
        /// before the article link is set.
        /// </summary>
        public BulkPrice(ArticleSummary articleSummary) : this()
        {
            // Goes through the property setter, which also fills ArticleSummaryHashcode from the
            // article; passing null leaves both link values null.
            ArticleSummary = articleSummary;
        }

        /// <summary>
        /// Plain auto-property without the StorableProperty mark, unlike the price values, and not
        /// routed through SetPropertyField.
        /// </summary>
        public bool IsArticleStandard { get; set; }

        private string _articleSummaryHashcode;
        /// <summary>
        /// The only article link marked as stored; setting it directly does not change the
        /// ArticleSummary object, so the two can disagree until ArticleSummary is assigned again.
        /// </summary>
        [StorableProperty]
        public string ArticleSummaryHashcode
        {
            get => _articleSummaryHashcode;
            set => SetPropertyField(ref _articleSummaryHashcode, value);
        }

        /// <summary>
        /// Object form of the link, not marked as stored; when it is null, CreatePrice falls back
        /// to the hashcode.
        /// </summary>
        private ArticleSummary _articleSummary;
        /// <summary>
        /// Keeps ArticleSummaryHashcode in step; it becomes null when there is no article or its
        /// hashcode is empty.
        /// </summary>
        public ArticleSummary ArticleSummary
        {
            get => _articleSummary;
            set
            {
                _articleSummary = value;
                // Example: an article whose Hashcode is "" or null gives ArticleSummaryHashcode
                // null rather than an empty string, so a blank link set this way ends up as null.
                ArticleSummaryHashcode = _articleSummary != null && !string.IsNullOrEmpty(_articleSummary.Hashcode) ? _articleSummary.Hashcode : null;
            }
        }

        private int _bulkQuantity;
        /// <summary>
        /// The quantity from which these prices apply.
        /// </summary>
        [StorableProperty]
        public int BulkQuantity
        {
            get => _bulkQuantity;
            // No range check here: zero or negative quantities are accepted and copied into every
            // Price built by CreatePrice.
            set => SetPropertyField(ref _bulkQuantity, value);
        }

        /// <summary>
        /// The number in these property names runs from 1 to 5, while GetPrices passes the
        /// zero-based index 0 to 4 to CreatePrice, so the Price1 fields become group index 0.
        /// </summary>
        private decimal _price1GeneralPrice;
        [StorableProperty]
        public decimal Price1GeneralPrice
        {
            get => _price1GeneralPrice;
            set => SetPropertyField(ref _price1GeneralPrice, value);
        }

        /// <summary>
        /// The discountable and cash-discount flags travel with their price into
        /// Price.IsDiscountable and Price.Skonto; the general and dynamic prices of one group carry
        /// separate flags.
        /// </summary>
        private bool _price1GeneralIsDiscountable;
        [StorableProperty]
        public bool Price1GeneralIsDiscountable
        {
            get => _price1GeneralIsDiscountable;
            set => SetPropertyField(ref _price1GeneralIsDiscountable, value);
        }

        private bool _price1GeneralSkonto;
        [StorableProperty]
        public bool Price1GeneralSkonto
        {
            get => _price1GeneralSkonto;
            set => SetPropertyField(ref _price1GeneralSkonto, value);
        }

        /// <summary>
        /// Dynamic counterpart of Price1GeneralPrice; GetPrices emits it right after the general
        /// price of the same group.
        /// </summary>
        private decimal _price1DynamicPrice;
        [StorableProperty]
        public decimal Price1DynamicPrice
        {
            get => _price1DynamicPrice;
            set => SetPropertyField(ref _price1DynamicPrice, value);
        }

        private bool _price1DynamicIsDiscountable;
        [StorableProperty]
        public bool Price1DynamicIsDiscountable
        {
            get => _price1DynamicIsDiscountable;
            set => SetPropertyField(ref _price1DynamicIsDiscountable, value);
        }

        private bool _price1DynamicSkonto;
        [StorableProperty]
        public bool Price1DynamicSkonto
        {
            get => _price1DynamicSkonto;
            set => SetPropertyField(ref _price1DynamicSkonto, value);
        }

        private decimal _price2GeneralPrice;
        [StorableProperty]
        public decimal Price2GeneralPrice
        {
            get => _price2GeneralPrice;
            set => SetPropertyField(ref _price2GeneralPrice, value);
        }

        private bool _price2GeneralIsDiscountable;
        [StorableProperty]
        public bool Price2GeneralIsDiscountable
        {
            get => _price2GeneralIsDiscountable;
            set => SetPropertyField(ref _price2GeneralIsDiscountable, value);
        }

        private bool _price2GeneralSkonto;
        [StorableProperty]
        public bool Price2GeneralSkonto
        {
            get => _price2GeneralSkonto;
            set => SetPropertyField(ref _price2GeneralSkonto, value);
        }

        private decimal _price2DynamicPrice;
        [StorableProperty]
        public decimal Price2DynamicPrice
        {
            get => _price2DynamicPrice;
            set => SetPropertyField(ref _price2DynamicPrice, value);
        }

        private bool _price2DynamicIsDiscountable;
        [StorableProperty]
        public bool Price2DynamicIsDiscountable
        {
            get => _price2DynamicIsDiscountable;
            set => SetPropertyField(ref _price2DynamicIsDiscountable, value);
        }

        private bool _price2DynamicSkonto;
        [StorableProperty]
        public bool Price2DynamicSkonto
        {
            get => _price2DynamicSkonto;
            set => SetPropertyField(ref _price2DynamicSkonto, value);
        }

        private decimal _price3GeneralPrice;
        [StorableProperty]
        public decimal Price3GeneralPrice
        {
            get => _price3GeneralPrice;
            set => SetPropertyField(ref _price3GeneralPrice, value);
        }

        private bool _price3GeneralIsDiscountable;
        [StorableProperty]
        public bool Price3GeneralIsDiscountable
        {
            get => _price3GeneralIsDiscountable;
            set => SetPropertyField(ref _price3GeneralIsDiscountable, value);
        }

        private bool _price3GeneralSkonto;
        [StorableProperty]
        public bool Price3GeneralSkonto
        {
            get => _price3GeneralSkonto;
            set => SetPropertyField(ref _price3GeneralSkonto, value);
        }

        private decimal _price3DynamicPrice;
        [StorableProperty]
        public decimal Price3DynamicPrice
        {
            get => _price3DynamicPrice;
            set => SetPropertyField(ref _price3DynamicPrice, value);
        }

        private bool _price3DynamicIsDiscountable;
        [StorableProperty]
        public bool Price3DynamicIsDiscountable
        {
            get => _price3DynamicIsDiscountable;
            set => SetPropertyField(ref _price3DynamicIsDiscountable, value);
        }

        private bool _price3DynamicSkonto;
        [StorableProperty]
        public bool Price3DynamicSkonto
        {
            get => _price3DynamicSkonto;
            set => SetPropertyField(ref _price3DynamicSkonto, value);
        }

        private decimal _price4GeneralPrice;
        [StorableProperty]
        public decimal Price4GeneralPrice
        {
            get => _price4GeneralPrice;
            set => SetPropertyField(ref _price4GeneralPrice, value);
        }

        private bool _price4GeneralIsDiscountable;
        [StorableProperty]
        public bool Price4GeneralIsDiscountable
        {
            get => _price4GeneralIsDiscountable;
            set => SetPropertyField(ref _price4GeneralIsDiscountable, value);
        }

        private bool _price4GeneralSkonto;
        [StorableProperty]
        public bool Price4GeneralSkonto
        {
            get => _price4GeneralSkonto;
            set => SetPropertyField(ref _price4GeneralSkonto, value);
        }

        private decimal _price4DynamicPrice;
        [StorableProperty]
        public decimal Price4DynamicPrice
        {
            get => _price4DynamicPrice;
            set => SetPropertyField(ref _price4DynamicPrice, value);
        }

        private bool _price4DynamicIsDiscountable;
        [StorableProperty]
        public bool Price4DynamicIsDiscountable
        {
            get => _price4DynamicIsDiscountable;
            set => SetPropertyField(ref _price4DynamicIsDiscountable, value);
        }

        private bool _price4DynamicSkonto;
        [StorableProperty]
        public bool Price4DynamicSkonto
        {
            get => _price4DynamicSkonto;
            set => SetPropertyField(ref _price4DynamicSkonto, value);
        }

        /// <summary>
        /// Last group; its index 4 is the highest one GetPrices passes to PriceGroup.GetGroup.
        /// </summary>
        private decimal _price5GeneralPrice;
        [StorableProperty]
        public decimal Price5GeneralPrice
        {
            get => _price5GeneralPrice;
            set => SetPropertyField(ref _price5GeneralPrice, value);
        }

        private bool _price5GeneralIsDiscountable;
        [StorableProperty]
        public bool Price5GeneralIsDiscountable
        {
            get => _price5GeneralIsDiscountable;
            set => SetPropertyField(ref _price5GeneralIsDiscountable, value);
        }

        private bool _price5GeneralSkonto;
        [StorableProperty]
        public bool Price5GeneralSkonto
        {
            get => _price5GeneralSkonto;
            set => SetPropertyField(ref _price5GeneralSkonto, value);
        }

        private decimal _price5DynamicPrice;
        [StorableProperty]
        public decimal Price5DynamicPrice
        {
            get => _price5DynamicPrice;
            set => SetPropertyField(ref _price5DynamicPrice, value);
        }

        private bool _price5DynamicIsDiscountable;
        [StorableProperty]
        public bool Price5DynamicIsDiscountable
        {
            get => _price5DynamicIsDiscountable;
            set => SetPropertyField(ref _price5DynamicIsDiscountable, value);
        }

        private bool _price5DynamicSkonto;
        [StorableProperty]
        public bool Price5DynamicSkonto
        {
            get => _price5DynamicSkonto;
            set => SetPropertyField(ref _price5DynamicSkonto, value);
        }

        /// <summary>
        /// Copies quantity and all prices and flags; the target keeps its own hashcode, article and
        /// standard flag.
        /// </summary>
        public void Clone(BulkPrice target)
        {
            // Every assignment goes through the target's setters; target must not be null, since
            // it is dereferenced at once, and cloning a tier onto itself leaves it unchanged.
            target.BulkQuantity = BulkQuantity;
            // Copies group 1 to 5 in field order, each as price, discountable flag and
            // cash-discount flag, general before dynamic.
            target.Price1GeneralPrice = Price1GeneralPrice;
            target.Price1GeneralIsDiscountable = Price1GeneralIsDiscountable;
            target.Price1GeneralSkonto = Price1GeneralSkonto;
            target.Price1DynamicPrice = Price1DynamicPrice;
            target.Price1DynamicIsDiscountable = Price1DynamicIsDiscountable;
            target.Price1DynamicSkonto = Price1DynamicSkonto;
            target.Price2GeneralPrice = Price2GeneralPrice;
            target.Price2GeneralIsDiscountable = Price2GeneralIsDiscountable;
            target.Price2GeneralSkonto = Price2GeneralSkonto;
            target.Price2DynamicPrice = Price2DynamicPrice;
            target.Price2DynamicIsDiscountable = Price2DynamicIsDiscountable;
            target.Price2DynamicSkonto = Price2DynamicSkonto;
            target.Price3GeneralPrice = Price3GeneralPrice;
            target.Price3GeneralIsDiscountable = Price3GeneralIsDiscountable;
            target.Price3GeneralSkonto = Price3GeneralSkonto;
            target.Price3DynamicPrice = Price3DynamicPrice;
            target.Price3DynamicIsDiscountable = Price3DynamicIsDiscountable;
            target.Price3DynamicSkonto = Price3DynamicSkonto;
            target.Price4GeneralPrice = Price4GeneralPrice;
            target.Price4GeneralIsDiscountable = Price4GeneralIsDiscountable;
            target.Price4GeneralSkonto = Price4GeneralSkonto;
            target.Price4DynamicPrice = Price4DynamicPrice;
            target.Price4DynamicIsDiscountable = Price4DynamicIsDiscountable;
            target.Price4DynamicSkonto = Price4DynamicSkonto;
            target.Price5GeneralPrice = Price5GeneralPrice;
            target.Price5GeneralIsDiscountable = Price5GeneralIsDiscountable;
            target.Price5GeneralSkonto = Price5GeneralSkonto;
            target.Price5DynamicPrice = Price5DynamicPrice;
            target.Price5DynamicIsDiscountable = Price5DynamicIsDiscountable;
            target.Price5DynamicSkonto = Price5DynamicSkonto;
        }

        /// <summary>
        /// One price per price group and calculation base, general before dynamic, all for this
        /// bulk quantity.
        /// </summary>
        public List<Price> GetPrices()
        {
            // A fresh list of ten new Price objects on each call; editing them does not change
            // this tier's fields.
            List<Price> prices = new List<Price>();
            // List position follows group, then base: entry 0 is group index 0 general, entry 3 is
            // group index 1 dynamic (the Price2Dynamic values), and entry 9 is group index 4
            // dynamic.
            prices.Add(CreatePrice(0, CalculationBase.General, Price1GeneralPrice, Price1GeneralIsDiscountable, Price1GeneralSkonto));
            prices.Add(CreatePrice(0, CalculationBase.Dynamic, Price1DynamicPrice, Price1DynamicIsDiscountable, Price1DynamicSkonto));
            prices.Add(CreatePrice(1, CalculationBase.General, Price2GeneralPrice, Price2GeneralIsDiscountable, Price2GeneralSkonto));
            prices.Add(CreatePrice(1, CalculationBase.Dynamic, Price2DynamicPrice, Price2DynamicIsDiscountable, Price2DynamicSkonto));
            prices.Add(CreatePrice(2, CalculationBase.General, Price3GeneralPrice, Price3GeneralIsDiscountable, Price3GeneralSkonto));
            prices.Add(CreatePrice(2, CalculationBase.Dynamic, Price3DynamicPrice, Price3DynamicIsDiscountable, Price3DynamicSkonto));
            prices.Add(CreatePrice(3, CalculationBase.General, Price4GeneralPrice, Price4GeneralIsDiscountable, Price4GeneralSkonto));
            prices.Add(CreatePrice(3, CalculationBase.Dynamic, Price4DynamicPrice, Price4DynamicIsDiscountable, Price4DynamicSkonto));
            prices.Add(CreatePrice(4, CalculationBase.General, Price5GeneralPrice, Price5GeneralIsDiscountable, Price5GeneralSkonto));
            prices.Add(CreatePrice(4, CalculationBase.Dynamic, Price5DynamicPrice, Price5DynamicIsDiscountable, Price5DynamicSkonto));
            return prices;
        }

        /// <summary>
        /// Builds one Price from a group index, a calculation base, the value and its two flags,
        /// and adds this tier's quantity and article link.
        /// </summary>
        private Price CreatePrice(int priceGroup, CalculationBase calculationBase, decimal value, bool isDiscountable, bool skonto)
        {
            // Takes the shared static Price.Configuration, not a configuration held by this tier.
            Price price = new Price(Price.Configuration)
            {
                PriceGroup = PriceGroup.GetGroup(priceGroup),
                CalculationBase = calculationBase,
                BulkQuantity = BulkQuantity,
                Value = value,
                IsDiscountable = isDiscountable,
                Skonto = skonto
            };
            // The object link wins when present and is handed over whole; without it only the
            // hashcode is copied, which is null when the article had an empty hashcode.
            if (ArticleSummary != null)
                price.ArticleSummary = ArticleSummary;
            else
                price.ArticleSummaryHashcode = ArticleSummaryHashcode;
            return price;
        }

        public override string ToString()
        {
            // Shows the quantity and the group 1 general and dynamic prices with two decimals in
            // the current culture, e.g. quantity 10 with 4.5 and 3.9 gives "10: 4.50 / 3.90" under
            // an English culture; the other groups are left out.
            return string.Format("{0}: {1:N2} / {2:N2}", BulkQuantity, Price1GeneralPrice, Price1DynamicPrice);
        }
    }
}
