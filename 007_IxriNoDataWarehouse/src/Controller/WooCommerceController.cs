/*
 * Synchronizes a local data collection with a WooCommerce shop over its REST API: it pushes
 * article summaries out as products with categories, attributes, variations, images and SEO meta,
 * pulls products back into article summaries, and imports new orders as processes with customers
 * and positions. A product is paired with its article summary through a meta entry holding the
 * summary's hashcode. An imported order gets a second meta entry holding the created process's
 * hashcode, so it isn't imported again. Products, categories, attributes and orders are cached in
 * list fields that the paging loaders refill, and the push steps read those caches, so ArticlePush
 * loads them before anything else. Nearly every step catches and logs its own exceptions, so one
 * failing item doesn't stop the run.
 */
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;
using WordPressPCL;


namespace IxriNo.DataWarehouse.Controller
{
  public class WooCommerceController
  {
    #region CONST
    /// <summary>
    /// Joined onto the shop's REST URL in CreateContext to form the base address of the WooCommerce
    /// v3 endpoints.
    /// </summary>
    private const String WOOCOMMERCE_API = "wc/v3/";
    /// <summary>
    /// Product meta key whose value is the hashcode of the paired ArticleSummary; pushing, stale
    /// deletion, grabbing and order line lookups all use it to pair a product with a summary.
    /// </summary>
    private const String META_KEY_SUMMARY_HASHCODE = "_ixrino_summary_hashcode";
    /// <summary>
    /// Order meta key written after an order was turned into a process; OrderGrab filters out
    /// orders that carry it.
    /// </summary>
    private const String META_KEY_PROCESS_HASHCODE = "_ixrino_process_hashcode";
    /// <summary>
    /// SEO meta keys written by AugmentSeoMeta on push and read back by ArticleGrab on import.
    /// </summary>
    private const String META_KEY_SEO_TITLE = "_yoast_wpseo_title";
    private const String META_KEY_SEO_META_DESCRIPTION = "_yoast_wpseo_metadesc";
    private const String META_KEY_SEO_FOCUS_KEYPHRASE = "_yoast_wpseo_focuskw";
    /// <summary>
    /// Name of the one global attribute that drives product variations. CreateBaseAttributes
    /// creates it with five terms, AugmentVariationAttributes attaches it to products, and
    /// AugmentVariationPricesAsync uses it to find a product's variations.
    /// </summary>
    private const String PRODUCT_ATTRIBUTE_NAME = "Verkaufsvariante";

    #endregion

    #region FIELD
    /// <summary>
    /// Both source and target of the sync: push methods read summaries, groups and variations from
    /// it, and grab methods add summaries, processes and persons to it.
    /// </summary>
    private DataCollection _dataCollection;
    private String _restApiUrl;
    private String _wordPressUser;
    private String _applicationPassword;
    /// <summary>
    /// PushImages uploads new image files with these FTP settings; _httpImagePath is the public
    /// base path that the product's image src points to after the upload.
    /// </summary>
    private String _ftpUser;
    private String _ftpPassword;
    private String _ftpPath;
    private String _httpImagePath;

    /// <summary>
    /// Set by PushImages when an image was uploaded; ArticlePush then reloads the products so the
    /// second pass sees the media ids the shop assigned to the new images.
    /// </summary>
    private Boolean _newImage;
    /// <summary>
    /// Becomes true after the first failed media update in PushAdditionalFields, and from then on
    /// no further media updates are tried by this instance.
    /// </summary>
    private Boolean _permissionEdit_postsMissing;

    /// <summary>
    /// REST client built once in CreateContext; every WooCommerce call goes through it.
    /// </summary>
    private WCObject _wooCommerceContext;
    /// <summary>
    /// Caches filled by the Get...Async loaders. They stay null until their loader runs, and each
    /// loader replaces its list, so a reload drops entries deleted in the shop.
    /// </summary>
    private List<ProductCategory> _categories;
    private List<Product> _products;
    private List<ProductAttribute> _attributes;
    private List<Order> _orders;

    #endregion

    #region INIT
    /// <summary>
    /// Full constructor for pushing articles: the WordPress user and application password are
    /// needed for media updates and the FTP settings for image uploads.
    /// </summary>
    public WooCommerceController(DataCollection dataCollection, String wordPressUser, String applicationPassword,
      String restApiUrl, String apiKey, String apiSecret, String ftpUser, String ftpPassword, String ftpPath, String httpImagePath)
    {
      _dataCollection = dataCollection;
      _restApiUrl = restApiUrl;
      _wordPressUser = wordPressUser;
      _applicationPassword = applicationPassword;
      _ftpPassword = ftpPassword;
      _ftpPath = ftpPath;
      _ftpUser = ftpUser;
      _httpImagePath = httpImagePath;
      _permissionEdit_postsMissing = false;

      CreateContext(apiKey, apiSecret);
    }

    /// <summary>
    /// Leaves the WordPress, FTP and image-path fields null and the permission flag at its default
    /// false; the import methods don't read those fields.
    /// </summary>
    public WooCommerceController(DataCollection dataCollection, String restApiUrl, String apiKey, String apiSecret)
    {
      _dataCollection = dataCollection;
      _restApiUrl = restApiUrl;

      CreateContext(apiKey, apiSecret);
    }

    private void CreateContext(String apiKey, String apiSecret)
    {
      // The WooCommerce client is given the combined URL, so every request path it builds is
      // relative to the v3 endpoint.
      var rest = new RestAPI(UrlController.CombinePaths(_restApiUrl, WOOCOMMERCE_API), apiKey, apiSecret);
      _wooCommerceContext = new WCObject(rest);
    }
    #endregion

    #region ARTICLE
    /// <summary>
    /// Pushes visible article summaries to the shop, limited to one ArticleType unless Undefined is
    /// given, which selects every type. The load order matters: products are needed for stale
    /// deletion and matching, categories before the groups are mapped, and attributes before the
    /// base attribute check.
    /// </summary>
    public async System.Threading.Tasks.Task ArticlePush(ArticleType articleType)
    {
      try
      {
        await GetAllProductsAsync();
        await GetAllCategoriesAsync();
        await PrepareWebShopGroupsAsync();
        await GetAllAttributesAsync();
        await CreateBaseAttributes();

        // The summaries are copied once, so stale deletion and both push passes work on the same
        // set even if the collection changes during the awaits.
        var pushableArticleSummaries = _dataCollection.ArticleSummaries.ToList();
        // Deletion runs before the push, on the product cache loaded above.
        await DeleteStaleProductsAsync(pushableArticleSummaries);

        // First pass: creates or updates each product with its texts, categories, attributes and
        // images. Variations are handled only in the second pass, where
        // AugmentVariationPricesAsync calls the variation endpoints with the product's id.
        foreach (var articleSummary in pushableArticleSummaries.Where(a => a.IsVisibleInWebShop && (articleType == ArticleType.Undefined || a.ArticleType == articleType)))
        {
          try
          {
            await PushArticle(articleSummary);
          }
          catch (Exception ex)
          {
            ex.Log(articleSummary);
          }
        }

        // The reload happens only after an upload; it gives the second pass the media ids that
        // PushAdditionalFields needs for the WordPress media update.
        if (_newImage)
        {
          await GetAllProductsAsync();
          _newImage = false;
        }

        // Second pass: reapplies all fields on the cached product, then adds variation prices and
        // image metadata and sends a final update.
        foreach (var articleSummary in pushableArticleSummaries.Where(a => a.IsVisibleInWebShop && (articleType == ArticleType.Undefined || a.ArticleType == articleType)))
        {
          try
          {
            await PushAdditionalFields(articleSummary);
          }
          catch (Exception ex)
          {
            ex.Log(articleSummary);
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Removes shop products whose stored summary hashcode matches no summary, or matches a summary
    /// that is hidden from the web shop. Products without the hashcode meta entry are never deleted
    /// here.
    /// </summary>
    private async System.Threading.Tasks.Task DeleteStaleProductsAsync(List<ArticleSummary> pushableArticleSummaries)
    {

      foreach (var product in _products)
      {
        try
        {
          var summaryHashCodeMeta = GetSummaryHashCodeFromProduct(product);

          if (String.IsNullOrEmpty(summaryHashCodeMeta))
          {
            continue;
          }

          var summary = pushableArticleSummaries.FirstOrDefault(a => a.Hashcode == summaryHashCodeMeta);
          if (summary != null && summary.IsVisibleInWebShop)
          {
            continue;
          }

          // Passing true as the force flag asks WooCommerce to delete the product permanently
          // instead of moving it to the trash.
          await _wooCommerceContext.Product.Delete(Convert.ToInt32(product.id), true);
        }
        catch (Exception ex)
        {
          ex.Log();
        }
      }
    }

    /// <summary>
    /// Reads every product page by page, 100 per page, until a page comes back empty. For example,
    /// 250 products take four requests returning 100, 100, 50 and 0 items.
    /// </summary>
    private async System.Threading.Tasks.Task GetAllProductsAsync()
    {
      _products = new List<Product>();
      // If a request throws, the products collected so far stay in the cache and the exception is
      // only logged.
      try
      {
        var pageNumber = 1;
        var dic = GetPageDictionary();
        var endWhile = false;

        while (!endWhile)
        {
          var products = await _wooCommerceContext.Product.GetAll(dic);
          if (products.Count > 0)
          {
            _products.AddRange(products);
            pageNumber++;
            dic["page"] = pageNumber.ToString();
          }
          else
          {
            endWhile = true;
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Same paging loop as for products, filling the category cache that the group mapping and
    /// category lines read.
    /// </summary>
    private async System.Threading.Tasks.Task GetAllCategoriesAsync()
    {
      _categories = new List<ProductCategory>();
      try
      {
        var pageNumber = 1;
        var dic = GetPageDictionary();
        var endWhile = false;

        while (!endWhile)
        {
          var categories = await _wooCommerceContext.Category.GetAll(dic);
          if (categories.Count > 0)
          {
            _categories.AddRange(categories);
            pageNumber++;
            dic["page"] = pageNumber.ToString();
          }
          else
          {
            endWhile = true;
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Makes a single request, so at most the first 100 attributes reach the cache.
    /// </summary>
    private async System.Threading.Tasks.Task GetAllAttributesAsync()
    {
      _attributes = new List<ProductAttribute>();
      try
      {
        var dic = GetPageDictionary();

        var attributes = await _wooCommerceContext.Attribute.GetAll(dic);
        if (attributes.Count > 0)
        {
          _attributes.AddRange(attributes);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Same paging loop as for products, used only by OrderGrab.
    /// </summary>
    private async System.Threading.Tasks.Task GetAllOrdersAsync()
    {
      _orders = new List<Order>();
      try
      {
        var pageNumber = 1;
        var dic = GetPageDictionary();
        var endWhile = false;

        while (!endWhile)
        {
          var orders = await _wooCommerceContext.Order.GetAll(dic);
          if (orders.Count > 0)
          {
            _orders.AddRange(orders);
            pageNumber++;
            dic["page"] = pageNumber.ToString();
          }
          else
          {
            endWhile = true;
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Each loader gets a new dictionary because its loop overwrites the page entry.
    /// </summary>
    private Dictionary<string, string> GetPageDictionary()
    {
      return new Dictionary<string, string>()
      {
        { "per_page", "100" },
        { "page", "1" }
      };
    }

    /// <summary>
    /// Creates the variation attribute with its five sales terms when no attribute of that name
    /// exists yet. The terms are added only in the run that creates the attribute, so an existing
    /// attribute with missing terms isn't completed here.
    /// </summary>
    private async System.Threading.Tasks.Task CreateBaseAttributes()
    {
      try
      {
        if (!_attributes.Any(a => a.name == PRODUCT_ATTRIBUTE_NAME))
        {
          var attribute = new ProductAttribute();
          attribute.name = PRODUCT_ATTRIBUTE_NAME;
          await _wooCommerceContext.Attribute.Add(attribute);
          // The cache is reloaded to obtain the attribute's id from the shop, because the terms
          // can only be attached to an id.
          await GetAllAttributesAsync();

          attribute = _attributes.FirstOrDefault(a => a.name == PRODUCT_ATTRIBUTE_NAME);

          if (attribute != null)
          {
            var term = new ProductAttributeTerm();
            term.name = WebShopVariation.Rent.DisplayNameTranslated;

            var term2 = new ProductAttributeTerm();
            term2.name = WebShopVariation.BuyNew.DisplayNameTranslated;

            var term3 = new ProductAttributeTerm();
            term3.name = WebShopVariation.BuyUsed.DisplayNameTranslated;

            var term4 = new ProductAttributeTerm();
            term4.name = WebShopVariation.BuyRefurbished.DisplayNameTranslated;

            var term5 = new ProductAttributeTerm();
            term5.name = WebShopVariation.BuyFairBudget.DisplayNameTranslated;

            await _wooCommerceContext.Attribute.Terms.Add(term, Convert.ToInt32(attribute.id));
            await _wooCommerceContext.Attribute.Terms.Add(term2, Convert.ToInt32(attribute.id));
            await _wooCommerceContext.Attribute.Terms.Add(term3, Convert.ToInt32(attribute.id));
            await _wooCommerceContext.Attribute.Terms.Add(term4, Convert.ToInt32(attribute.id));
            await _wooCommerceContext.Attribute.Terms.Add(term5, Convert.ToInt32(attribute.id));
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Makes sure a global attribute with the given name exists and tries to add the option as one
    /// of its terms. A failed term add is swallowed silently, so an existing term, or an attribute
    /// that couldn't be found after the reload, leaves no log entry.
    /// </summary>
    private async System.Threading.Tasks.Task CreateAttributeAsync(string attributeName, string option)
    {
      try
      {
        ProductAttribute attribute = null;

        if (!_attributes.Any(a => a.name == attributeName))
        {
          attribute = new ProductAttribute();
          attribute.name = attributeName;
          await _wooCommerceContext.Attribute.Add(attribute);
          // After a creation the whole attribute cache is reloaded, so later lookups in
          // AugmentGenericPropertiesAsync find the new attribute's id.
          await GetAllAttributesAsync();
        }

        attribute = _attributes.FirstOrDefault(a => a.name == attributeName);

        var term = new ProductAttributeTerm();
        term.name = option;

        try
        {
          await _wooCommerceContext.Attribute.Terms.Add(term, Convert.ToInt32(attribute.id));
        }
        catch { }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Maps the root web shop groups, those without a parent hashcode, to top-level shop categories
    /// by name, creating missing ones, then descends into their children. The resolved category id
    /// is stored in group.WebShopId, which AugmentWebShopGroups later uses to attach categories to
    /// products.
    /// </summary>
    private async System.Threading.Tasks.Task PrepareWebShopGroupsAsync()
    {
      foreach (var group in _dataCollection.WebShopGroups.Where(w => string.IsNullOrEmpty(w.ParentHashcode)))
      {
        try
        {
          // A category counts as top-level when its parent is null or not positive, since
          // WooCommerce reports 0 as the parent of root categories.
          var category = _categories.FirstOrDefault(c => c.name == group.Name && (c.parent == null || c.parent <= 0));
          if (category == null)
          {
            await CreateNewCategoryAsync(group, null);
            // Each creation reloads every category page to learn the new id, so the number of
            // requests grows with both the group count and the category count.
            await GetAllCategoriesAsync();
            category = _categories.FirstOrDefault(c => c.name == group.Name && (c.parent == null || c.parent <= 0));
          }

          if (category != null)
          {
            group.WebShopId = category.id;
            await AugmentWebShopGroupsAsync(group.Hashcode, group.WebShopId);
          }
        }
        catch (Exception ex)
        {
          ex.Log();
        }
      }
    }

    /// <summary>
    /// Recursive step: matches the child groups by name and by parent id, so two groups with the
    /// same name under different parents map to different categories. The recursion depth follows
    /// the depth of the group tree.
    /// </summary>
    private async System.Threading.Tasks.Task AugmentWebShopGroupsAsync(String parentHashcode, ulong? parentWebShopId)
    {
      foreach (var group in _dataCollection.WebShopGroups.Where(w => w.ParentHashcode == parentHashcode))
      {
        try
        {
          var category = _categories.FirstOrDefault(c => c.name == group.Name && c.parent == parentWebShopId);
          if (category == null)
          {
            await CreateNewCategoryAsync(group, parentWebShopId);
            await GetAllCategoriesAsync();
            category = _categories.FirstOrDefault(c => c.name == group.Name && c.parent == parentWebShopId);
          }

          if (category != null)
          {
            group.WebShopId = category.id;
            await AugmentWebShopGroupsAsync(group.Hashcode, group.WebShopId);
          }
        }
        catch (Exception ex)
        {
          ex.Log();
        }
      }
    }

    /// <summary>
    /// A failed creation is only logged; the caller then finds no matching category and leaves the
    /// group's WebShopId unchanged.
    /// </summary>
    private async System.Threading.Tasks.Task CreateNewCategoryAsync(WebShopGroup group, ulong? parentWebShopId)
    {
      try
      {
        var c = new ProductCategory();
        c.name = group.Name;
        c.parent = parentWebShopId;
        await _wooCommerceContext.Category.Add(c);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }
    
    /// <summary>
    /// First-pass push of one summary. An existing product is found through its hashcode meta
    /// entry; otherwise a new one is created and given that entry at once, so later runs can pair
    /// it.
    /// </summary>
    private async System.Threading.Tasks.Task PushArticle(ArticleSummary articleSummary)
    {
      var logSku = "";
      try
      {
        var product = _products.FirstOrDefault(p => p.meta_data.Any(m => m.key == META_KEY_SUMMARY_HASHCODE && m.value.ToString() == articleSummary.Hashcode));

        if (product == null)
        {
          product = new Product();
          UpsertMetaData(product, META_KEY_SUMMARY_HASHCODE, articleSummary.Hashcode);
        }

        AugmentDefinition(articleSummary, product);
        AugmentSeoMeta(articleSummary, product);
        AugmentWebShopGroups(articleSummary, product);

        // Attributes are rebuilt from scratch on each push, so properties no longer shown
        // disappear from the product.
        product.attributes = new List<ProductAttributeLine>();
        await AugmentGenericPropertiesAsync(articleSummary, product);
        AugmentVariationAttributes(articleSummary, product);

        PushImages(articleSummary, product);

        // The SKU is captured before the request so the log line names the product when Add or
        // Update throws; a failure before this point logs an empty SKU.
        logSku = product.sku;
        
        // No id, or an id that isn't positive, means the product doesn't exist in the shop yet.
        if (!product.id.HasValue || product.id <= 0)
        {
          await _wooCommerceContext.Product.Add(product);
        }
        else
        {
          await _wooCommerceContext.Product.Update(Convert.ToInt32(product.id), product);
        }
      }
      catch (Exception ex)
      {
        ExceptionLog.Log("Following exception caused by SKU: " + logSku);

        ex.Log();
      }

    }

    /// <summary>
    /// Copies names, barcode-as-SKU and descriptions onto the product.
    /// </summary>
    private void AugmentDefinition(ArticleSummary article, Product product)
    {
      try
      {
        product.name = article.WebShopName;
        product.sku = article.Barcode;

        // The price is copied only when the product's regular price equals 0. A null price, as on
        // a new Product, isn't equal to 0 and stays null, and an existing non-zero shop price is
        // kept.
        if (product.regular_price == 0)
        {
          product.regular_price = article.Price1GeneralPrice;
        }

        product.description = article.WebShopDescription;
        product.short_description = article.WebShopDescription2;

      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Reverse of AugmentDefinition for importing: the product name fills every name field of the
    /// summary, and the summary's price is overwritten only when the product has one.
    /// </summary>
    private void AugmentArticleSummary(ArticleSummary article, Product product)
    {
      try
      {
        article.Name = product.name;
        article.NameTranslated = article.Name;
        article.FormattedNameTranslated = article.Name.GetFormattedRtfString();
        article.WebShopName = product.name;
        article.Barcode = product.sku;

        if (product.regular_price.HasValue)
        {
          article.Price1GeneralPrice = product.regular_price.Value;
        }

        article.WebShopDescription = product.description;
        article.WebShopDescription2 = product.short_description;
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Brings a product's variations in line with the article's web shop variation prices. With no
    /// entries, the product becomes simple with price 0. A SimpleProduct entry makes it simple with
    /// that price; any other entry makes it variable and updates or adds the variation whose option
    /// equals the entry's translated name. Finally, sales variations matching no entry are deleted.
    /// Example: entries Rent and BuyNew with existing BuyNew and BuyUsed variations update BuyNew,
    /// add Rent and delete BuyUsed.
    /// </summary>
    private async System.Threading.Tasks.Task AugmentVariationPricesAsync(ArticleSummary summary, Product product)
    {
      try
      {
        var variationPrices = _dataCollection.GetArticleWebShopVariations(summary.Hashcode);

        if (variationPrices.Count == 0)
        {
          product.regular_price = 0;
          product.type = "simple";
          return;
        }

        // The variation endpoints need the product's id, which is why this step runs only in the
        // second pass on a reloaded product.
        var productVariations = await _wooCommerceContext.Product.Variations.GetAll(product.id);
        // Only variations carrying the sales attribute are considered, so other variations are
        // neither updated nor deleted.
        productVariations = productVariations.Where(p => p.attributes.Any(a => a.name == PRODUCT_ATTRIBUTE_NAME)).ToList();

        foreach (var articleWebShopVariation in variationPrices)
        {
          try
          {
            // The type and price set here stay on the product object and reach the shop with the
            // caller's final update; with mixed entries the last entry processed decides the type.
            if (articleWebShopVariation.WebShopVariation == WebShopVariation.SimpleProduct)
            {
              product.type = "simple";
              product.regular_price = articleWebShopVariation.Price;
            }
            else
            {
              product.type = "variable";
              
              var productVariation = productVariations.FirstOrDefault(v => v.attributes.Any(a => a.option == articleWebShopVariation.WebShopVariation.DisplayNameTranslated));
              if (productVariation == null)
              {
                var variation = new Variation();
                variation.regular_price = articleWebShopVariation.Price;
                variation.sku = "";
                variation.attributes = new List<VariationAttribute>();

                var variationAttribute = new VariationAttribute();
                variationAttribute.name = PRODUCT_ATTRIBUTE_NAME;
                variationAttribute.option = articleWebShopVariation.WebShopVariation.DisplayNameTranslated;

                var attribute = _attributes.FirstOrDefault(a => a.name == PRODUCT_ATTRIBUTE_NAME);
                if (attribute != null)
                {
                  variationAttribute.id = attribute.id;
                }

                variation.attributes.Add(variationAttribute);
                await _wooCommerceContext.Product.Variations.Add(variation, Convert.ToInt32(product.id));
              }
              else
              {
                productVariation.regular_price = articleWebShopVariation.Price;
                productVariation.sku = "";
                await _wooCommerceContext.Product.Variations.Update(Convert.ToInt32(productVariation.id), productVariation, Convert.ToInt32(product.id));
              }
            }
          }
          catch (Exception ex)
          {
            ex.Log();
          }
        }

        // This list was fetched before any additions, so variations added above aren't checked for
        // deletion in this run.
        foreach (var variation in productVariations)
        {
          if (!variationPrices.Any(a => variation.attributes.Any(v => v.option == a.WebShopVariation.DisplayNameTranslated)))
          {
            await _wooCommerceContext.Product.Variations.Delete(Convert.ToInt32(variation.id), Convert.ToInt32(product.id));
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// An empty SEO value removes the matching meta entry through UpsertMetaData instead of writing
    /// an empty one.
    /// </summary>
    private void AugmentSeoMeta(ArticleSummary summary, Product product)
    {
      UpsertMetaData(product, META_KEY_SEO_FOCUS_KEYPHRASE, summary.SeoFocusKeyphrase);
      UpsertMetaData(product, META_KEY_SEO_META_DESCRIPTION, summary.SeoMetaDescription);
      UpsertMetaData(product, META_KEY_SEO_TITLE, summary.SeoTitle);
    }

    /// <summary>
    /// Sets or removes a product meta entry. A non-empty value updates the first entry with the key
    /// or appends a new one; a null or empty value removes every entry with that key. The meta list
    /// is created when missing, so callers can pass a fresh Product.
    /// </summary>
    private void UpsertMetaData(Product product, String key, String value)
    {
      try
      {
        if (product.meta_data == null)
        {
          product.meta_data = new List<ProductMeta>();
        }

        if (!String.IsNullOrEmpty(value))
        {
          var productMetaData = product.meta_data.FirstOrDefault(m => m.key == key);
          if (productMetaData == null)
          {
            productMetaData = new ProductMeta();
            productMetaData.key = key;
            product.meta_data.Add(productMetaData);
          }

          productMetaData.value = value;
        }
        else
        {
          product.meta_data.RemoveAll(m => m.key == key);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Order counterpart of the product overload with the same rules; OrderGrab uses it to write
    /// the process hashcode marker.
    /// </summary>
    private void UpsertMetaData(Order order, String key, String value)
    {
      try
      {
        if (order.meta_data == null)
        {
          order.meta_data = new List<OrderMeta>();
        }

        if (!String.IsNullOrEmpty(value))
        {
          var productMetaData = order.meta_data.FirstOrDefault(m => m.key == key);
          if (productMetaData == null)
          {
            productMetaData = new OrderMeta();
            productMetaData.key = key;
            order.meta_data.Add(productMetaData);
          }

          productMetaData.value = value;
        }
        else
        {
          order.meta_data.RemoveAll(m => m.key == key);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Rebuilds the product's category lines from the summary's group hashcodes. Groups whose
    /// WebShopId matches no cached category are skipped, which includes groups whose category
    /// couldn't be created during group preparation.
    /// </summary>
    private void AugmentWebShopGroups(ArticleSummary articleSummary, Product product)
    {
      try
      {
        product.categories = new List<ProductCategoryLine>();

        foreach (var baseArticleGroup in _dataCollection.WebShopGroups[articleSummary.WebShopGroupHashcodeList])
        {
          var category = _categories.FirstOrDefault(c => c.id == baseArticleGroup.WebShopId);
          if (category != null)
          {
            var categoryLine = new ProductCategoryLine();
            categoryLine.name = category.name;
            categoryLine.id = category.id;
            categoryLine.slug = category.slug;
            product.categories.Add(categoryLine);
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Turns the summary's shown property values into one visible, non-variation attribute line
    /// each, with a single option. Values that are null, have no property, aren't visible in the
    /// web shop or render as an empty string are skipped.
    /// </summary>
    private async System.Threading.Tasks.Task AugmentGenericPropertiesAsync(ArticleSummary articleSummary, Product product)
    {
      try
      {
        // Refreshes the summary's property values against the latest properties for its article
        // type and drops deleted ones; the result is stored back on the summary as a side effect.
        Models.Storable.Generic.PropertyValue.AugmentPropertyValuesForArticleSummary(_dataCollection, articleSummary, OwnerType.ArticleSummary, articleSummary.ArticleType.NumericValue);
        var propVals = new List<Models.Storable.Generic.PropertyValue>();

        var properties = Models.Storable.Generic.PropertyValue.GetLatestProperties(_dataCollection, OwnerType.ArticleSummary, articleSummary.ArticleType.NumericValue, -1);
        Models.Storable.Generic.PropertyValue.AugmentPropertyValuesForPropertyValueHolder(_dataCollection, articleSummary, OwnerType.ArticleSummary, properties);
        var propertyValues = Models.Storable.Generic.PropertyValue.CleanUpDeletedProperties(articleSummary, properties);

        articleSummary.PropertyValues = propertyValues;

        propVals = Models.Storable.Generic.PropertyValue.GetPropertyValuesToShow(_dataCollection, propertyValues);

        foreach (var propValue in propVals)
        {
          try
          {
            if (propValue != null)
            {
              if (propValue.Value == null)
              {
                continue;  
              }
              
              if (propValue.Property == null)
              {
                continue;
              }

              if (!propValue.Property.VisibleInWebshop)
              {
                continue;
              }
              
              if (String.IsNullOrEmpty(propValue.Value.ToString()))
              {
                continue;
              }

                var attributeLine = new ProductAttributeLine();
                attributeLine.visible = true;
                attributeLine.name = propValue.Property.DisplayName;
                attributeLine.options = new List<String>();
                var valStr = propValue.Value.ToString();

                // A boolean value renders as exactly True or False, so these two strings are
                // replaced by their translation before they reach the shop.
                if (valStr == "True" || valStr == "False")
                {
                  valStr = _dataCollection.GetTranslation(valStr);
                }
                
                // Ensures the global attribute and its term exist first; this may reload the
                // attribute cache, so the id lookup comes after it.
                await CreateAttributeAsync(propValue.Property.DisplayName, valStr);

                var attr = _attributes.FirstOrDefault(a => a.name == propValue.Property.DisplayName);
                if (attr != null)
                {
                  attributeLine.id = attr.id;
                }

                attributeLine.options.Add(valStr);

                product.attributes.Add(attributeLine);
            }


          }
          catch (Exception ex)
          {
            ex.Log();
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Adds the sales attribute as a variation line for Selling, Consumable and Rental articles;
    /// other article types get no such line. Rental offers only the Rent option, while Selling and
    /// Consumable offer the four buy options.
    /// </summary>
    private void AugmentVariationAttributes(ArticleSummary article, Product product)
    {
      try
      {
        if (article.ArticleType.In(ArticleType.Selling, ArticleType.Consumable, ArticleType.Rental))
        {
          var attributeLine = new ProductAttributeLine();
          var attribute = _attributes.FirstOrDefault(a => a.name == PRODUCT_ATTRIBUTE_NAME);
          if (attribute != null)
          {
            attributeLine.id = attribute.id;
          }

          attributeLine.variation = true;
          attributeLine.name = PRODUCT_ATTRIBUTE_NAME;
          attributeLine.options = new List<String>();

          if (article.ArticleType == ArticleType.Rental)
          {
            attributeLine.options.Add(WebShopVariation.Rent.DisplayNameTranslated);
          }
          else if (article.ArticleType.In(ArticleType.Selling, ArticleType.Consumable))
          {
            attributeLine.options.Add(WebShopVariation.BuyNew.DisplayNameTranslated);
            attributeLine.options.Add(WebShopVariation.BuyUsed.DisplayNameTranslated);
            attributeLine.options.Add(WebShopVariation.BuyRefurbished.DisplayNameTranslated);
            attributeLine.options.Add(WebShopVariation.BuyFairBudget.DisplayNameTranslated);
          }

          product.attributes.Add(attributeLine);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Attaches the summary's web shop images in position order. An image counts as present when
    /// some product image src contains its hashcode, because uploads are named hashcode plus
    /// extension. Example: hashcode abc with extension .jpg is uploaded as abc.jpg under the FTP
    /// path, and src becomes the HTTP image path joined with abc.jpg. Product images with no local
    /// counterpart are kept.
    /// </summary>
    private void PushImages(ArticleSummary article, Product product)
    {
      try
      {
        if (product.images == null)
        {
          product.images = new List<ProductImage>();
        }

        // The client is created only when the first upload is needed and is shared by every upload
        // of this product.
        WebClient webClient = null;
        
        foreach (var image in IxriNo.DataWarehouse.Models.Storable.Image.LoadWebShopImagesForArticleSummary(_dataCollection.Configuration, _dataCollection.Client, article.Hashcode).Where((i)=>i!=null).OrderBy(i=>i.Position).ToList())
        {
          try
          {
            var productImage = product.images.FirstOrDefault(i => i.src.Contains(image.Hashcode));

            if (productImage == null)
            {
              _newImage = true;
              productImage = new ProductImage();

              var fileName = image.Hashcode + image.FileExtension;

              String tempFile = image.CreateTempFile();
              var info = new System.IO.FileInfo(tempFile);
              String imageFile = System.IO.Path.Combine(info.DirectoryName, fileName);

              // File.Move throws when the target exists, so a leftover file of the same name is
              // removed first; File.Delete doesn't throw when there is nothing to delete.
              System.IO.File.Delete(imageFile);
              System.IO.File.Move(tempFile, imageFile);

              if (webClient == null)
              {
                webClient = new WebClient();
                webClient.Credentials = new NetworkCredential(_ftpUser, _ftpPassword);
              }

              var uploadUrl = UrlController.CombinePaths(_ftpPath, fileName);
              // STOR is the FTP store command, so the file is written to the given path on the
              // server.
              webClient.UploadFile(uploadUrl, "STOR", imageFile);

              productImage.src = UrlController.CombinePaths(_httpImagePath, fileName);
              product.images.Add(productImage);
            }

            // Alt text, title and position are refreshed for new and existing images alike.
            productImage.alt = image.AltText;
            productImage.name = image.Title;
            productImage.position = image.Position;
          }
          catch (Exception ex)
          {
            ex.Log();
          }
        }

        // The list is re-sorted so that positions changed above are reflected in the order sent to
        // the shop.
        product.images = product.images.OrderBy(i=>i.position).ToList();

        if (webClient != null)
        {
          webClient.Dispose();
          webClient = null;
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Second-pass push of one summary on the reloaded product cache: it reapplies all fields,
    /// syncs variations, updates WordPress media metadata for images already known to the shop, and
    /// then sends one final product update. A summary with no product in the cache is skipped.
    /// </summary>
    private async System.Threading.Tasks.Task PushAdditionalFields(ArticleSummary articleSummary)
    {
      try
      {
        var product = _products.FirstOrDefault(p => p.meta_data.Any(m => m.key == META_KEY_SUMMARY_HASHCODE && m.value.ToString() == articleSummary.Hashcode) && articleSummary.IsVisibleInWebShop);
        if (product != null)
        {
          AugmentDefinition(articleSummary, product);
          AugmentSeoMeta(articleSummary, product);
          AugmentWebShopGroups(articleSummary, product);

          product.attributes = new List<ProductAttributeLine>();
          await AugmentGenericPropertiesAsync(articleSummary, product);
          AugmentVariationAttributes(articleSummary, product);
          await AugmentVariationPricesAsync(articleSummary, product);

          // Media updates go through the WordPress REST API with basic authentication using the
          // application password, and only when the shop URL uses https.
          if (!_permissionEdit_postsMissing && _restApiUrl.StartsWith("https://"))
          {
            var images = IxriNo.DataWarehouse.Models.Storable.Image.LoadWebShopImagesForArticleSummary(_dataCollection.Configuration, _dataCollection.Client, articleSummary.Hashcode);
            var wpUrl = _restApiUrl.EndsWith("/") ? _restApiUrl : _restApiUrl + "/";
            var client = new WordPressClient(wpUrl);
            client.Auth.UseBasicAuth(_wordPressUser, _applicationPassword);

            foreach (var image in images.Where((i) => i != null).OrderBy(i => i.Position).ToList())
            {
              try
              {
                var productImage = product.images.FirstOrDefault(i => i.src.Contains(image.Hashcode));

                if (productImage != null && !_permissionEdit_postsMissing)
                {
                  // productImage.id is the shop's media id, which is present only after the
                  // products were reloaded following the upload.
                  var mediaItem = await client.Media.GetByIDAsync(productImage.id);
                  mediaItem.Caption.Raw = image.Caption;
                  mediaItem.AltText = image.AltText;
                  mediaItem.Description.Raw = image.Description;
                  mediaItem.Title.Raw = image.Title;

                  await client.Media.UpdateAsync(mediaItem);
                }
              }
              catch (Exception ex)
              {
                // Any failed media update sets the flag, which stops media updates for the
                // remaining images and articles, then logs a note naming the edit_posts or
                // edit_others_posts right.
                _permissionEdit_postsMissing = true;
                ExceptionLog.Log("Recht edit_posts oder edit_others_posts fehlt");
                ex.Log();
              }
            }
          }

          // This update sends everything set above, including the type and price chosen by the
          // variation step.
          await _wooCommerceContext.Product.Update(Convert.ToInt32(product.id), product);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Returns the stored summary hashcode, or null when the key is missing. A null meta list makes
    /// FirstOrDefault throw; that exception is logged and null is returned.
    /// </summary>
    private String GetSummaryHashCodeFromProduct(Product product)
    {
      try
      {
        var productMetaData = product.meta_data.FirstOrDefault(m => m.key == META_KEY_SUMMARY_HASHCODE);
        if (productMetaData != null)
        {
          return productMetaData.value.ToString();
        }

        return null;
      }
      catch (Exception ex)
      {
        ex.Log();
        return null;
      }
    }
    #endregion

    #region Import
    /// <summary>
    /// Imports every shop product into the article summaries. The product's hashcode meta entry
    /// selects the summary to update; if none matches, a new visible mass article of the given type
    /// is created. The type is applied only to new summaries.
    /// </summary>
    public async System.Threading.Tasks.Task ArticleGrab(ArticleType type)
    {
      try
      {
        await GetAllProductsAsync();

        foreach (var product in _products)
        {
          try
          {
            var summaryHashCodeMeta = GetSummaryHashCodeFromProduct(product);

            var summary = _dataCollection.ArticleSummaries.FirstOrDefault(a => a.Hashcode == summaryHashCodeMeta);
            if (summary == null)
            {
              summary = new ArticleSummary();
              summary.IsLoaded = true;
              summary.ArticleType = type;
              summary.ManagementType = ArticleManagementType.MassArticle;
              summary.ArticleVariation = ArticleVariation.Regular;
              summary.IsVisibleInWebShop = true;
              _dataCollection.ArticleSummaries.AddUnique(summary);
            }

            AugmentArticleSummary(summary, product);
            summary.SeoTitle = GetMetaDataValue(product, META_KEY_SEO_TITLE);
            summary.SeoMetaDescription = GetMetaDataValue(product, META_KEY_SEO_META_DESCRIPTION);
            summary.SeoFocusKeyphrase = GetMetaDataValue(product, META_KEY_SEO_FOCUS_KEYPHRASE);

            // When several products share a name, the summary name gets the product's first
            // category appended, so two products named Tent with one in Outdoor produce Tent -
            // Outdoor for that one.
            if (_products.Count(p => p.name == product.name) > 1)
            {
              if (product.categories != null && product.categories.Count > 0)
              {
                var newName = product.name + " - " + product.categories.FirstOrDefault().name;
                summary.Name = newName;
                summary.NameTranslated = summary.Name;
                summary.FormattedNameTranslated = summary.Name.GetFormattedRtfString();
              }
            }

            // The hashcode compared next is read from the summary after it has been stored.
            StoringProcessor.HandleStorable(summary);

            // A new summary, or a product that lacked the key, differs here, and the shop product
            // then receives the summary's hashcode so the next run finds the same summary.
            if (summaryHashCodeMeta != summary.Hashcode)
            {
              // The update is sent with a fresh Product that carries only the meta entry instead
              // of the full product read from the shop.
              Product v = new Product();
              UpsertMetaData(v, META_KEY_SUMMARY_HASHCODE, summary.Hashcode);

              await _wooCommerceContext.Product.Update(Convert.ToInt32(product.id), v);
            }
          }
          catch (Exception ex)
          {
            ex.Log();
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// General meta reader with the same null and exception behaviour as
    /// GetSummaryHashCodeFromProduct.
    /// </summary>
    private String GetMetaDataValue(Product product, String key)
    {
      try
      {
        var productMetaData = product.meta_data.FirstOrDefault(m => m.key == key);
        if (productMetaData != null)
        {
          return productMetaData.value.ToString();
        }

        return null;
      }
      catch (Exception ex)
      {
        ex.Log();
        return null;
      }
    }

    /// <summary>
    /// Imports new shop orders as processes of the given type and variation. An order is skipped
    /// when it already carries the process hashcode, was created before processesConsiderFrom (when
    /// that is given), or has a null, draft or trash status. The steps run in a fixed order: the
    /// customer and the order data (rental period, shipping) are set before the process is stored,
    /// and positions are built afterwards, because they read the person's price group and the
    /// process's working days.
    /// </summary>
    public async System.Threading.Tasks.Task OrderGrab(ProcessType type, ProcessVariation variation, DateTime? processesConsiderFrom)
    {
      await GetAllOrdersAsync();

      var orders = _orders.Where(o => !o.meta_data.Any(m => m.key == META_KEY_PROCESS_HASHCODE)).ToList();
      if (processesConsiderFrom != null)
      {
        // An order without a creation date is dropped whenever a start date is given.
        orders = orders.Where(o => o.date_created != null && o.date_created.Value >= processesConsiderFrom.Value).ToList();
      }

      foreach (var order in orders)
            {
                try
                {
                    if (order.status == null || order.status.ToLower().Contains("draft") || order.status.ToLower().Contains("trash"))
                    {
                        continue;
                    }

                    var metaDataInformation = new StringBuilder();

                    foreach (var metaData in order.meta_data)
                    {
                        metaDataInformation.AppendLine(metaData.key + ":" + metaData.value);
                    }

                    string metaDataStr = metaDataInformation.ToString();

                    // Parsed labels from the order's email-content meta entry; several later steps
                    // fall back to it when a regular field is empty.
                    var orderMetaDataDictionary = ParseOrderMetaDataToDictionary(order.meta_data);

                    var number = Models.GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, _dataCollection.CurrentClient, type, variation);
                    var process = ProcessController.CreateDefaultProcess(_dataCollection, type, variation, _dataCollection.CurrentClient, number, true);

                    if (order.date_created != null)
                    {
                        process.Date = order.date_created;

                        if (variation == ProcessVariation.Confirmation)
                        {
                            // The event name carries the creation date in day.month.year form,
                            // with a different text for confirmations and for every other
                            // variation.
                            process.EventName = "Neue Bestellung vom " + order.date_created.Value.ToString("dd.MM.yyyy");
                        }
                        else
                        {
                            process.EventName = "Neue Anfrage vom " + order.date_created.Value.ToString("dd.MM.yyyy");
                        }
                    }
                    else
                    {
                        // Without a creation date the order key becomes the event name and the
                        // process date stays at its default.
                        process.EventName = order.order_key;
                    }

                    HandleSetCustomer(order, process, orderMetaDataDictionary);
                    process.Currency = Currency.GetCurrency(order.currency);
                    process.Comment = order.payment_method_title;
                    process.Comment2 = order.customer_note;

                    ProcessController.SetAuxiliariesForProcess(_dataCollection, process.ProcessType, process.ProcessVariation, process, process.Person, null);

                    HandleOrderDataForProcess(_dataCollection, order, process, orderMetaDataDictionary);

                    process.IsLoaded = true;

                    _dataCollection.Processes.Add(process);
                    StoringProcessor.HandleStorable(process);

                    // Positions are added after this load and the process is stored again below.
                    process.Load();

                    await HandleLineItems(type, order, process);

                    await HandleShippingLineItems(order, process);

                    // Display indexes are computed once all item and shipping positions exist.
                    Position.CalculatePositionDisplayIndex(_dataCollection.Configuration, process.Positions);
                    process.HasChanged = true;
                    StoringProcessor.HandleStorable(process);

                    // An order without a billing email gets the process person's email before it
                    // is written back.
                    if (String.IsNullOrEmpty(order.billing.email))
                    {
                        order.billing.email = process.Person.Email;
                    }

                    // The line items have already become positions; they are dropped from the
                    // object before it is sent back to the shop.
                    order.line_items = null;
                    // The marker keeps the next run from importing this order again. If the update
                    // throws, the order has no marker and the next run picks it up again.
                    UpsertMetaData(order, META_KEY_PROCESS_HASHCODE, process.Hashcode);
                    await _wooCommerceContext.Order.Update(Convert.ToInt32(order.id), order);

                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            }
    }

    /// <summary>
    /// Creates one article position per order line. The shop product is fetched to pair the
    /// position with its summary through the hashcode meta entry and to read its categories; if
    /// that fails, the position is still created from the line's own name and price.
    /// </summary>
    private async System.Threading.Tasks.Task HandleLineItems(ProcessType type, Order order, Process process)
    {
      foreach (var lineItem in order.line_items)
      {
        var pos = new Position();
        pos.IsLoaded = true;
        pos.Process = process;
        List<ProductCategoryLine> categories = null;
        try
        {
          var product = await _wooCommerceContext.Product.Get(Convert.ToInt32(lineItem.product_id));
          if (product != null && product.meta_data != null)
          {
            categories = product.categories;
            var productMetaData = product.meta_data.FirstOrDefault(m => m.key == META_KEY_SUMMARY_HASHCODE);
            if (productMetaData != null)
            {
              pos.ArticleSummary = _dataCollection.ArticleSummaries[productMetaData.value.ToString()];
              if (pos.ArticleSummary != null)
              {
                PositionController.CopySummaryDataToPosition(pos, false, false, true);
                pos.RentalScale = pos.ArticleSummary.RentalScale;
              }
            }
          }
        }
        catch (Exception ex)
        {
          ex.Log();
        }

        pos.PositionType = PositionType.Article;
        // The line quantity becomes the charged amount; selling processes use a day factor of 1,
        // other types copy the process's working days.
        pos.ChargedAmount = Convert.ToDecimal(lineItem.quantity);
        if (type == ProcessType.SellingProcess)
        {
          pos.DayFactorOverrideValue = 1;
        }
        else
        {
          pos.WorkingDays = process.WorkingDays;
        }

        // The process tax is the default and is replaced when the line has a shop tax entry.
        pos.SetTax(process.Tax, false);
        pos.PriceGroup = process.Person.PriceGroup;
        pos.PricePresentation = PricePresentation.GetPricePresentation(_dataCollection.Configuration, process.IsGrossPrice);
        pos.Currency = process.Currency;
        pos.CurrencyExchangeFactor = process.CurrencyExchangeFactor;

        if (lineItem.taxes != null && lineItem.taxes.Count > 0)
        {
          var tax = await _wooCommerceContext.TaxRate.Get(Convert.ToInt32(lineItem.taxes[0].id));
          // The shop rate string gets its dot replaced by a comma and is then parsed with the
          // current culture, which reads the comma as the decimal separator in cultures such as
          // German; the local tax whose value equals the result is used.
          pos.SetTax(_dataCollection.TaxCollection.FirstOrDefault(t => t.Value == Convert.ToDecimal(tax.rate.Replace(".", ","))), false);
        }

        pos.SinglePrice = lineItem.price.Value;
        pos.Name = lineItem.name;
        pos.NameTranslated = pos.Name;
        pos.FormattedName = ExportFileController.GetRtfUnicodeEscapedString(pos.Name);

        var infoText = BuildInfoText(lineItem, categories);
        if (!String.IsNullOrEmpty(infoText))
        {
          pos.InfoVisibility = true;
          pos.Info = infoText;
          pos.InfoTranslated = infoText;
          pos.FormattedInfo = infoText.GetFormattedRtfString();
        }

        process.Positions.Add(pos);
        // Pos is 1-based and follows insertion order, so the third position added gets 3.
        pos.Pos = process.Positions.Count();
        categories = null;
      }
    }

    /// <summary>
    /// Adds each shipping line as a position with quantity 1 and day factor 1, priced at the line
    /// total and named after the shipping method.
    /// </summary>
    private async System.Threading.Tasks.Task HandleShippingLineItems(Order order, Process process)
    {
      foreach (var lineItem in order.shipping_lines)
      {
        var pos = new Position();
        pos.IsLoaded = true;
        pos.Process = process;

        pos.PositionType = PositionType.Article;
        pos.ChargedAmount = 1;
        pos.DayFactorOverrideValue = 1;
        pos.SetTax(process.Tax, false);
        pos.PriceGroup = process.Person.PriceGroup;
        pos.PricePresentation = PricePresentation.GetPricePresentation(_dataCollection.Configuration, process.IsGrossPrice);
        pos.Currency = process.Currency;
        pos.CurrencyExchangeFactor = process.CurrencyExchangeFactor;

        if (lineItem.taxes != null && lineItem.taxes.Count > 0)
        {
          var tax = await _wooCommerceContext.TaxRate.Get(Convert.ToInt32(lineItem.taxes[0].id));
          pos.SetTax(_dataCollection.TaxCollection.FirstOrDefault(t => t.Value == Convert.ToDecimal(tax.rate.Replace(".", ","))), false);
        }

        pos.SinglePrice = lineItem.total.Value;
        pos.Name = lineItem.method_title;
        pos.NameTranslated = pos.Name;
        pos.FormattedName = ExportFileController.GetRtfUnicodeEscapedString(pos.Name);

        process.Positions.Add(pos);
        pos.Pos = process.Positions.Count();
      }
    }

    /// <summary>
    /// Builds the position's info text: the product category names one per line, then each string
    /// meta value of the line that contains no div markup as Key: value with the key's first letter
    /// upper-cased, so farbe with value rot gives Farbe: rot. A blank line follows when anything
    /// was written, and the cleaned configuration text comes last.
    /// </summary>
    private static String BuildInfoText(OrderLineItem lineItem, List<ProductCategoryLine> categories)
    {
      var sb = new StringBuilder();

      if (categories != null)
      {
        foreach (var category in categories)
        {
          sb.AppendLine(category.name);
        }
      }

      foreach (var metaData in lineItem.meta_data)
      {
        if (!String.IsNullOrEmpty(metaData.key) && metaData.value is String && !String.IsNullOrEmpty(metaData.value.ToString()) && !metaData.value.ToString().Contains("<div"))
        {
          sb.Append((metaData.key[0].ToString()).ToUpper() + (metaData.key.Substring(1)));
          sb.Append(": ");
          sb.Append(metaData.value.ToString());
          sb.AppendLine();
        }
      }

      if (!String.IsNullOrEmpty(sb.ToString()))
      {
        sb.AppendLine();
      }

      var infoText = sb.ToString();
      var parsedPositionOrderMetaData = ParsePositionOrderMetaData(lineItem.meta_data);

      return infoText + parsedPositionOrderMetaData;
    }

    /// <summary>
    /// Parses the first order meta entry whose key contains other_email_content. Each match of the
    /// pattern, an element with a matching closing tag followed by a colon, a value and a br tag,
    /// yields the trimmed, lower-cased label as key and the trimmed value. For example, a bold
    /// Kundennummer label followed by 4711 gives the key kundennummer with the value 4711. A
    /// repeated label keeps its last value.
    /// </summary>
    private static Dictionary<string, string> ParseOrderMetaDataToDictionary(List<OrderMeta> metaData)
    {
      var dic = new Dictionary<string, string>();

      var orderMetData = metaData.FirstOrDefault(m => m.key.Contains("other_email_content"));

      if (orderMetData != null && orderMetData.value != null)
      {
        
                // The backreference requires the closing tag to match the opening one, and the dot
                // doesn't match line breaks, so an entry spread over several lines isn't captured.
                string pattern = @"<(\w+)>(.*?)<\/\1>: (.*?)<br>";
                foreach (Match match in Regex.Matches(orderMetData.value.ToString(), pattern))
                {
                    String key = match.Groups[2].Value.Trim().ToLower();
                    String value = match.Groups[3].Value.Trim();
                    dic[key] = value;
                }
      }

      return dic;
    }

    /// <summary>
    /// Turns the HTML of the first meta entry whose key contains Konfiguration into plain lines:
    /// the text is split at each div opening, every chunk loses all tags, and non-blank chunks are
    /// appended as lines. Only the nbsp and euro entities are decoded; any other entity stays as
    /// written.
    /// </summary>
    private static String ParsePositionOrderMetaData(List<OrderMeta> metaData)
    {
      var sb = new StringBuilder();
      var Orderdata = metaData.FirstOrDefault(m => m.key.Contains("Konfiguration"));
      if (Orderdata != null && Orderdata.value != null)
      {
        var keyValueStr = Orderdata.value.ToString();

        string pattern = @"<[^>]+>";
        string[] otherEmailContentParts = keyValueStr.Split(new string[] { "<div" }, StringSplitOptions.None);

        for (int i = 0; i < otherEmailContentParts.Length; i++)
        {
          var keyValueP = otherEmailContentParts[i];

          if (!string.IsNullOrEmpty(keyValueP))
          {
            // The split removes the div prefix, so it is put back before the tags are stripped;
            // otherwise the rest of the tag would remain as text.
            var clearedKeyValueStr = Regex.Replace("<div" + keyValueP, pattern, "");
            if (!string.IsNullOrWhiteSpace(clearedKeyValueStr))
            {
              clearedKeyValueStr = clearedKeyValueStr.Replace("&nbsp;", " ").Replace("&euro;", "€");
              sb.AppendLine(clearedKeyValueStr);
            }
          }
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Copies order details onto the process: the rental period, a shipping method chosen by name,
    /// and an alternate shipping address. Rental dates come from the rental_start and rental_end
    /// meta entries, with the parsed mietbeginn and mietende labels as fallback.
    /// </summary>
    private static void HandleOrderDataForProcess(DataCollection dataCollection, Order order, Process process, Dictionary<string, string> orderMetaDataDictionary)
    {
      var rentalStart = order.meta_data.FirstOrDefault(o => o.key == "rental_start")?.value?.ToString();
      if (String.IsNullOrEmpty(rentalStart) && orderMetaDataDictionary.ContainsKey("mietbeginn"))
      {
        rentalStart = orderMetaDataDictionary["mietbeginn"];
      }

      var rentalEnd = order.meta_data.FirstOrDefault(o => o.key == "rental_end")?.value?.ToString();
      if (String.IsNullOrEmpty(rentalEnd) && orderMetaDataDictionary.ContainsKey("mietende"))
      {
        rentalEnd = orderMetaDataDictionary["mietende"];
      }

      if (!String.IsNullOrEmpty(rentalStart) && !String.IsNullOrEmpty(rentalEnd))
      {
        // Both strings are non-empty here, so both dates are set. DateTime.Parse throws on
        // unreadable text, and the exception reaches OrderGrab's per-order catch before the
        // process is added or stored.
        DateTime? mietbeginnDt = !String.IsNullOrEmpty(rentalStart) ? DateTime.Parse(rentalStart) : null;
        DateTime? mietendeDt = !String.IsNullOrEmpty(rentalEnd) ? DateTime.Parse(rentalEnd) : null;

        // An end given without a time is moved to 23:59 of that day, so the whole last day counts
        // as rented.
        if (mietendeDt != null && rentalEnd.Contains(":") == false)
        {
          mietendeDt = mietendeDt.Value.AddDays(1).AddMinutes(-1);
        }

        process.WorkingDays = WorkingDay.GetWorkingDaysFromDateTime(mietbeginnDt, mietendeDt);
      }

      if (orderMetaDataDictionary.ContainsKey("lieferart"))
      {
        var lieferart = orderMetaDataDictionary["lieferart"];
        if (!String.IsNullOrEmpty(lieferart))
        {
          // The shipping method is matched by name without regard to case and is used for both
          // outbound and return shipping.
          var shipping = dataCollection.ShippingCollection.FirstOrDefault(s => s.Name.ToLower() == lieferart.ToLower());
          if (shipping != null)
          {
            process.SetShipping(shipping);
            process.SetShippingReturn(shipping);
          }
        }
      }


      // A lieferadresse label of ja creates a separate address person, copied from the customer
      // and then given the shipping street, city and postcode labels.
      if (orderMetaDataDictionary.ContainsKey("lieferadresse") && orderMetaDataDictionary["lieferadresse"].ToLower() == "ja")
      {
        Person person = new Person();
        process.Person.Clone(ref person);
        person.IsLoaded = true;
        person.PersonType = PersonType.Customer;
        person.PersonVariation = PersonVariation.Address;

        // The first key containing shipping-address is taken as the street. When none exists, the
        // street is left empty.
        person.Street = orderMetaDataDictionary.FirstOrDefault(o => o.Key.Contains("shipping-address")).Value;
        if (orderMetaDataDictionary.ContainsKey("shipping-city"))
        {
          person.City = orderMetaDataDictionary["shipping-city"];
        }

        if (orderMetaDataDictionary.ContainsKey("shipping-postcode"))
        {
          person.Zipcode = orderMetaDataDictionary["shipping-postcode"];
        }

        dataCollection.AddUnique(person);
        StoringProcessor.HandleStorable(person);

        process.AlternateShippingAddress = person;
      }

      var o_shipping = order.shipping;
      var o_billing = order.billing;

      // Differing shipping and billing name, street, city or postcode produce another address
      // person from the shipping fields; because it is assigned last, it replaces any address set
      // from the labels above.
      if (o_shipping != null && o_billing != null)
      {
        if (o_shipping.first_name != o_billing.first_name || o_shipping.last_name != o_billing.last_name || o_shipping.address_1 != o_billing.address_1 || o_shipping.city != o_billing.city || o_shipping.postcode != o_billing.postcode)
        {
          Person person = new Person();
          process.Person.Clone(ref person);
          person.IsLoaded = true;
          person.PersonType = PersonType.Customer;
          person.PersonVariation = PersonVariation.Address;
          person.Firstname = o_shipping.first_name;
          person.Lastname = o_shipping.last_name;
          person.Company = o_shipping.company;
          person.Street = o_shipping.address_1;
          person.AddressAddition = o_shipping.address_2;
          person.City = o_shipping.city;
          person.Zipcode = o_shipping.postcode;

          dataCollection.AddUnique(person);
          StoringProcessor.HandleStorable(person);

          process.AlternateShippingAddress = person;
        }
      }
    }

    /// <summary>
    /// Finds or creates the customer for an order: by the kundennummer label first, then by email
    /// taken from billing or, when that is empty, from the first non-empty label whose key contains
    /// email. A new customer receives a reserved customer number and becomes a company when billing
    /// has a company or the kunde label reads firmenkunde, ignoring case. Failures are logged and
    /// the process keeps whatever person it already had.
    /// </summary>
    private void HandleSetCustomer(Order order, Process process, Dictionary<string, string> orderMetaDataDictionary)
    {
      try
      {
        Customer customer = null;

        var email = order.billing.email;

        var customerNumber = "";
        if (orderMetaDataDictionary.ContainsKey("kundennummer") && !String.IsNullOrEmpty(orderMetaDataDictionary["kundennummer"]))
        {
          customerNumber = orderMetaDataDictionary["kundennummer"];
        }

        if (!String.IsNullOrEmpty(customerNumber))
        {
          customer = _dataCollection.PersonCustomer.FirstOrDefault(p => p.CustomerNumber == customerNumber);
        }

        if (customer == null)
        {
          if (String.IsNullOrEmpty(email))
          {
            var emailKeyValue = orderMetaDataDictionary.FirstOrDefault(o => o.Key.Contains("email") && !String.IsNullOrEmpty(o.Value));
            email = emailKeyValue.Value;
          }

          if (!String.IsNullOrEmpty(email))
          {
            customer = _dataCollection.PersonCustomer.FirstOrDefault(p => p.Email == email);
          }
        }

        if (customer == null)
        {
          customer = new Customer();
          customer.IsLoaded = true;
          customer.PersonType = PersonType.Customer;
          PersonController.SetPersonDefaults(customer);

          var number = Models.GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, PersonType.Customer, process.Client);
          customer.CustomerNumber = number.ReserveNumber();

          var customerKeyValue = orderMetaDataDictionary.FirstOrDefault(o => o.Key == "kunde" && !String.IsNullOrEmpty(o.Value));
          if (String.IsNullOrEmpty(order.billing.company) && (customerKeyValue.Value == null || customerKeyValue.Value.ToString().ToLower() != "firmenkunde"))
          {
            customer.PersonVariation = PersonVariation.Person;
          }
          else
          {
            customer.PersonVariation = PersonVariation.Company;
          }

          SetCustomerData(order, customer, email, orderMetaDataDictionary);

          _dataCollection.PersonCustomer.Add(customer);
          StoringProcessor.HandleStorable(customer);
        }

        process.SetPerson(customer);
        // The order data is applied to the process's person as well, so it also reaches a customer
        // that was found rather than created.
        SetCustomerData(order, process.Person, email, orderMetaDataDictionary);

      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Copies the billing fields onto the person, overwriting earlier values even with empty ones,
    /// then fills fields that are still empty from the parsed labels.
    /// </summary>
    private static void SetCustomerData(Order order, Person person, string email, Dictionary<string, string> orderMetaDataDictionary)
    {
      if (person == null)
      {
        return;
      }

      // The email is written even when it is null.
      person.Email = email;
      person.Firstname = order.billing.first_name;
      person.Lastname = order.billing.last_name;
      person.Company = order.billing.company;
      person.Street = order.billing.address_1;
      person.AddressAddition = order.billing.address_2;
      person.City = order.billing.city;
      person.Zipcode = order.billing.postcode;
      person.Tel = order.billing.phone;

      if (!String.IsNullOrEmpty(order.billing.country))
      {
        person.Country = Models.Enum.Country.GetCountry(order.billing.country);
      }

      if (String.IsNullOrEmpty(person.Lastname))
      {
        // Key matching is by substring, so any key containing ort matches the city lookup.
        person.Lastname = orderMetaDataDictionary.FirstOrDefault(o => o.Key.Contains("nachname")).Value;
      }

      if (String.IsNullOrEmpty(person.Company))
      {
        person.Company = orderMetaDataDictionary.FirstOrDefault(o => o.Key.Contains("firma")).Value;
      }

      if (String.IsNullOrEmpty(person.Street))
      {
        person.Street = orderMetaDataDictionary.FirstOrDefault(o => o.Key.Contains("strasse")).Value;
      }

      if (String.IsNullOrEmpty(person.AddressAddition))
      {
        person.AddressAddition = orderMetaDataDictionary.FirstOrDefault(o => o.Key.Contains("zusatz")).Value;
      }

      if (String.IsNullOrEmpty(person.City))
      {
        person.City = orderMetaDataDictionary.FirstOrDefault(o => o.Key.Contains("ort")).Value;
      }

      if (String.IsNullOrEmpty(person.Tel))
      {
        person.Tel = orderMetaDataDictionary.FirstOrDefault(o => o.Key.Contains("telefon")).Value;
      }
      
      // Delivery information is filled only while it is empty and comes solely from the labels.
      if (String.IsNullOrEmpty(person.DeliveryInformation))
      {
        person.DeliveryInformation = orderMetaDataDictionary.FirstOrDefault(o => o.Key.Contains("lieferart")).Value;
      }

      // A VAT value is taken from the first order meta key containing vat, or else from the
      // billing-vat label, and an existing VAT is replaced only by a non-empty value.
      string val = order.meta_data.FirstOrDefault(o => o.key.Contains("vat"))?.value?.ToString();

      if (String.IsNullOrEmpty(val) && orderMetaDataDictionary.ContainsKey("billing-vat"))
      {
        val = orderMetaDataDictionary["billing-vat"];
      }

      if (!String.IsNullOrEmpty(val))
      {
        person.VAT = val;
      }
    }

    #endregion

    #region Temporary
    /// <summary>
    /// Moves each visible summary's non-zero WebShopPrice into a SimpleProduct web shop variation
    /// when the summary has no variation yet, then zeroes the price and stores the summary in every
    /// case. A second run finds no non-zero prices and changes nothing.
    /// </summary>
    public void ConvertOldStructure()
    {
      // The summaries are copied to a list before the loop, which stores each summary as it goes.
      foreach (var summary in _dataCollection.ArticleSummaries.Where(a => a.IsVisibleInWebShop && a.WebShopPrice != 0).ToList())
      {
        if (!_dataCollection.ArticleWebShopVariations.Any(a => a.ArticleSummaryHashcode == summary.Hashcode))
        {
          var articleWebShopVariation = new ArticleWebShopVariation();
          articleWebShopVariation.IsLoaded = true;
          articleWebShopVariation.ArticleSummaryHashcode = summary.Hashcode;
          articleWebShopVariation.Price = summary.WebShopPrice;
          articleWebShopVariation.WebShopVariation = WebShopVariation.SimpleProduct;
          _dataCollection.ArticleWebShopVariations.Add(articleWebShopVariation);
          StoringProcessor.HandleStorable(articleWebShopVariation);
        }

        summary.WebShopPrice = 0;
        summary.HasChanged = true;
        StoringProcessor.HandleStorable(summary);
      }
    }
    #endregion
  }
}
