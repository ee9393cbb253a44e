/*
 * Defines six web shop variations, each carrying a translation key for its own name and a second
 * key for its price label. The helpers choose which variations suit an article type: rental
 * articles get SimpleProduct and Rent, while every other type gets SimpleProduct and the four Buy
 * variations.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class WebShopVariation : TranslatableEnum
    {
        /// <summary>
        /// Public and settable, so the label key of a shared static instance can be changed at
        /// runtime, and every user of that instance sees the change.
        /// </summary>
        public string LabelPriceTranslationKey { get; set; }

        /// <summary>
        /// Builds a fresh list on each call, so callers can change it freely. SimpleProduct always
        /// comes first; example: ArticleType.Rental gives [SimpleProduct, Rent], while any other
        /// type gives five entries ending with BuyFairBudget.
        /// </summary>
        public static List<WebShopVariation> GetWebShopVariationsByArticleType(ArticleType type)
        {
            List<WebShopVariation> webShopVariations = new List<WebShopVariation>();

            webShopVariations.Add(WebShopVariation.SimpleProduct);

            // Only the Rental case is tested; every other value, including types added later,
            // falls into the purchase branch.
            if (type == ArticleType.Rental)
            {
                webShopVariations.Add(WebShopVariation.Rent);
            }
            else
            {
                webShopVariations.Add(WebShopVariation.BuyNew);
                webShopVariations.Add(WebShopVariation.BuyUsed);
                webShopVariations.Add(WebShopVariation.BuyRefurbished);
                webShopVariations.Add(WebShopVariation.BuyFairBudget);
            }

            return webShopVariations;
        }

        /// <summary>
        /// Filters with != against the SimpleProduct static, so a rental type yields only [Rent]
        /// and any other type yields the four Buy variations.
        /// </summary>
        public static List<WebShopVariation> GetWebShopVariationsByArticleTypeExcludeSimpleProduct(ArticleType type)
        {
            return WebShopVariation.GetWebShopVariationsByArticleType(type).Where(o => o != WebShopVariation.SimpleProduct).ToList();
        }

        public WebShopVariation()
        {

        }

        public static WebShopVariation SimpleProduct = new WebShopVariation() { NumericValue = 0, TranslationKey = "WebShopVariationSimpleProduct", LabelPriceTranslationKey = "FormPriceWebShopVariationSimpleProduct" };
        public static WebShopVariation Rent = new WebShopVariation() { NumericValue = 1, TranslationKey = "WebShopVariationRent", LabelPriceTranslationKey = "FormPriceWebShopVariationRent" };
        public static WebShopVariation BuyNew = new WebShopVariation() { NumericValue = 2, TranslationKey = "WebShopVariationBuyNew", LabelPriceTranslationKey = "FormPriceWebShopVariationBuyNew" };
        public static WebShopVariation BuyUsed = new WebShopVariation() { NumericValue = 3, TranslationKey = "WebShopVariationBuyUsed", LabelPriceTranslationKey = "FormPriceWebShopVariationBuyUsed" };
        public static WebShopVariation BuyRefurbished = new WebShopVariation() { NumericValue = 4, TranslationKey = "WebShopVariationBuyRefurbished", LabelPriceTranslationKey = "FormPriceWebShopVariationBuyRefurbished" };
        /// <summary>
        /// The price label key here omits "Buy" and is not built from the TranslationKey by a fixed
        /// rule, so neither key can be derived from the other.
        /// </summary>
        public static WebShopVariation BuyFairBudget = new WebShopVariation() { NumericValue = 5, TranslationKey = "WebShopVariationBuyFairBudget", LabelPriceTranslationKey = "FormPriceWebShopVariationFairBudget" };
    }
}
