// Stand-in for WooCommerceNET: the wc/v3 resources (products, variations, categories, attributes and terms, orders, tax rates).
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace WooCommerceNET.WooCommerce.v3
{
    /// <summary>
    /// Only these resources are offered. WooCommerceNET's WCObject also has Customer, Coupon and
    /// other endpoints of the API.
    /// </summary>
    public class WCObject
    {
        public WCObject(RestAPI api)
        {
            API = api;
            Product = new ProductResource(api);
            Category = new WCItem<ProductCategory>(api, "products/categories");
            Attribute = new AttributeResource(api);
            Order = new WCItem<Order>(api, "orders");
            TaxRate = new WCItem<TaxRate>(api, "taxes");
        }

        public RestAPI API { get; }

        public ProductResource Product { get; }

        public WCItem<ProductCategory> Category { get; }

        public AttributeResource Attribute { get; }

        public WCItem<Order> Order { get; }

        public WCItem<TaxRate> TaxRate { get; }
    }

    /// <summary>CRUD on one collection endpoint.</summary>
    public class WCItem<T>
    {
        protected readonly RestAPI API;
        protected readonly string Endpoint;

        public WCItem(RestAPI api, string endpoint)
        {
            API = api;
            Endpoint = endpoint;
        }

        public async Task<List<T>> GetAll(Dictionary<string, string> parms = null)
        {
            return API.Deserialize<List<T>>(await API.SendAsync(HttpMethod.Get, Endpoint, parms, null));
        }

        public async Task<T> Get(int id, Dictionary<string, string> parms = null)
        {
            return API.Deserialize<T>(await API.SendAsync(HttpMethod.Get, Endpoint + "/" + id, parms, null));
        }

        public async Task<T> Add(T item, Dictionary<string, string> parms = null)
        {
            return API.Deserialize<T>(await API.SendAsync(HttpMethod.Post, Endpoint, parms, item));
        }

        public async Task<T> Update(int id, T item, Dictionary<string, string> parms = null)
        {
            return API.Deserialize<T>(await API.SendAsync(HttpMethod.Put, Endpoint + "/" + id, parms, item));
        }

        /// <summary>force deletes at once instead of moving to the trash.</summary>
        public async Task<string> Delete(int id, bool force = false, Dictionary<string, string> parms = null)
        {
            var query = parms == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parms);
            if (force) query["force"] = "true";
            return await API.SendAsync(HttpMethod.Delete, Endpoint + "/" + id, query, null);
        }
    }

    public class ProductResource : WCItem<Product>
    {
        public ProductResource(RestAPI api) : base(api, "products")
        {
            Variations = new VariationResource(api);
        }

        public VariationResource Variations { get; }
    }

    /// <summary>Variations live below their product: products/{productId}/variations.</summary>
    public class VariationResource
    {
        private readonly RestAPI _api;

        public VariationResource(RestAPI api)
        {
            _api = api;
        }

        private static string Endpoint(object productId) => "products/" + productId + "/variations";

        public async Task<List<Variation>> GetAll(object productId, Dictionary<string, string> parms = null)
        {
            return _api.Deserialize<List<Variation>>(await _api.SendAsync(HttpMethod.Get, Endpoint(productId), parms, null));
        }

        public async Task<Variation> Add(Variation item, int productId)
        {
            return _api.Deserialize<Variation>(await _api.SendAsync(HttpMethod.Post, Endpoint(productId), null, item));
        }

        public async Task<Variation> Update(int id, Variation item, int productId)
        {
            return _api.Deserialize<Variation>(await _api.SendAsync(HttpMethod.Put, Endpoint(productId) + "/" + id, null, item));
        }

        public async Task<string> Delete(int id, int productId, bool force = false)
        {
            var query = new Dictionary<string, string>();
            if (force) query["force"] = "true";
            return await _api.SendAsync(HttpMethod.Delete, Endpoint(productId) + "/" + id, query, null);
        }
    }

    public class AttributeResource : WCItem<ProductAttribute>
    {
        public AttributeResource(RestAPI api) : base(api, "products/attributes")
        {
            Terms = new AttributeTermResource(api);
        }

        public AttributeTermResource Terms { get; }
    }

    /// <summary>Terms live below their attribute: products/attributes/{attributeId}/terms.</summary>
    public class AttributeTermResource
    {
        private readonly RestAPI _api;

        public AttributeTermResource(RestAPI api)
        {
            _api = api;
        }

        public async Task<ProductAttributeTerm> Add(ProductAttributeTerm item, int attributeId)
        {
            return _api.Deserialize<ProductAttributeTerm>(await _api.SendAsync(HttpMethod.Post, "products/attributes/" + attributeId + "/terms", null, item));
        }
    }
}
