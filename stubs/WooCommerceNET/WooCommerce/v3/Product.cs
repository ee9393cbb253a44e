// Stand-in for WooCommerceNET: product, category, attribute and variation records of the wc/v3 API (JSON names as the API's).
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WooCommerceNET.WooCommerce.v3
{
    /// <summary>
    /// Only these fields are kept. WooCommerceNET's Product also maps price, sale_price,
    /// stock_quantity and the rest, which are ignored here on reading.
    /// </summary>
    public class Product
    {
        public ulong? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string type { get; set; }
        public string status { get; set; }
        public string sku { get; set; }
        public string description { get; set; }
        public string short_description { get; set; }
        [JsonConverter(typeof(PriceConverter))]
        public decimal? regular_price { get; set; }
        public List<ProductCategoryLine> categories { get; set; }
        public List<ProductImage> images { get; set; }
        public List<ProductAttributeLine> attributes { get; set; }
        public List<ProductMeta> meta_data { get; set; }
    }

    public class ProductMeta
    {
        public ulong? id { get; set; }
        public string key { get; set; }
        public object value { get; set; }
    }

    public class ProductCategory
    {
        public ulong? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public ulong? parent { get; set; }
    }

    public class ProductCategoryLine
    {
        public ulong? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
    }

    public class ProductImage
    {
        public ulong? id { get; set; }
        public string src { get; set; }
        public string name { get; set; }
        public string alt { get; set; }
        public int? position { get; set; }
    }

    public class ProductAttribute
    {
        public ulong? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
    }

    public class ProductAttributeTerm
    {
        public ulong? id { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
    }

    public class ProductAttributeLine
    {
        public ulong? id { get; set; }
        public string name { get; set; }
        public bool? visible { get; set; }
        public bool? variation { get; set; }
        public List<string> options { get; set; }
    }

    public class Variation
    {
        public ulong? id { get; set; }
        public string sku { get; set; }
        [JsonConverter(typeof(PriceConverter))]
        public decimal? regular_price { get; set; }
        public List<VariationAttribute> attributes { get; set; }
    }

    public class VariationAttribute
    {
        public ulong? id { get; set; }
        public string name { get; set; }
        public string option { get; set; }
    }

    public class TaxRate
    {
        public ulong? id { get; set; }
        public string country { get; set; }
        public string rate { get; set; }
        public string name { get; set; }
    }
}
