/*
 * Setup hooks WebShopVariation into the generic storable controller with a lookup that unboxes a
 * stored int and resolves it through GetObject, then registers the six variations, SimpleProduct
 * through BuyFairBudget, into this collection.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultWebShopVariationCollection : StaticTranslatableEnumCollection<WebShopVariation>
    {
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(WebShopVariation), (object numericValue) => GetObject((int)numericValue));

            RegisterObject(WebShopVariation.SimpleProduct);
            RegisterObject(WebShopVariation.Rent);
            RegisterObject(WebShopVariation.BuyNew);
            RegisterObject(WebShopVariation.BuyUsed);
            RegisterObject(WebShopVariation.BuyRefurbished);
            RegisterObject(WebShopVariation.BuyFairBudget);
        }
    }
}
