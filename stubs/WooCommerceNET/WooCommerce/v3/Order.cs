// Stand-in for WooCommerceNET: order records of the wc/v3 API (JSON names as the API's).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WooCommerceNET.WooCommerce.v3
{
    /// <summary>
    /// Only these fields are kept. WooCommerceNET's Order also maps total, customer_id and the
    /// API's other order fields, which are ignored here on reading.
    /// </summary>
    public class Order
    {
        public ulong? id { get; set; }
        public string order_key { get; set; }
        public string status { get; set; }
        public string currency { get; set; }
        public DateTime? date_created { get; set; }
        public string payment_method_title { get; set; }
        public string customer_note { get; set; }
        public OrderBilling billing { get; set; }
        public OrderShipping shipping { get; set; }
        public List<OrderMeta> meta_data { get; set; }
        public List<OrderLineItem> line_items { get; set; }
        public List<OrderShippingLine> shipping_lines { get; set; }
    }

    public class OrderMeta
    {
        public ulong? id { get; set; }
        public string key { get; set; }
        public object value { get; set; }
    }

    public class OrderBilling
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string company { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        public string country { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
    }

    public class OrderShipping
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string company { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        public string country { get; set; }
    }

    public class OrderLineItem
    {
        public ulong? id { get; set; }
        public string name { get; set; }
        public ulong? product_id { get; set; }
        public ulong? variation_id { get; set; }
        public decimal? quantity { get; set; }
        public decimal? price { get; set; }
        [JsonConverter(typeof(PriceConverter))]
        public decimal? total { get; set; }
        public List<OrderTaxLine> taxes { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    public class OrderShippingLine
    {
        public ulong? id { get; set; }
        public string method_title { get; set; }
        public string method_id { get; set; }
        [JsonConverter(typeof(PriceConverter))]
        public decimal? total { get; set; }
        public List<OrderTaxLine> taxes { get; set; }
    }

    public class OrderTaxLine
    {
        public ulong? id { get; set; }
        [JsonConverter(typeof(PriceConverter))]
        public decimal? total { get; set; }
    }
}
