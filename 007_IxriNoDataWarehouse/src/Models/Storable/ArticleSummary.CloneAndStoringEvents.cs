/*
 * Copies one article summary into another and maps the article's standard price fields onto a
 * standard bulk price object. It also resolves a client-specific barcode and reacts to storing
 * events. Clone first sets the type fields that its name-uniqueness loop compares, then copies
 * scalar values. It deep-copies owned child objects and marks them as new and unsaved, so a later
 * store writes them as new records. Article references and supplies are different: they go to
 * StoringProcessor during cloning. The event hooks update dependent references before every insert
 * or update, and save dependents and write a history entry afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class ArticleSummary : StorableBase, IImportable, IExportable, ISuggestion, IPropertyValueHolder, IPopupStorable, IStoringEventListener, IComparable
    {
        /// <summary>
        /// Clones the calling object, so that all properties (like name) are beeing copy to the target <paramref name="clonedArticle"/> object
        /// </summary>
        /// <param name="clonedArticle">The cloned article, which should be updated</param>
        /// <param name="cloneImages">If true, the images collection of the calling object, should be cloned too and added to the cloned article.</param>
        /// <param name="cloneDocuments">If true, the documents collection of the calling object, should be cloned too and added to the cloned article.</param>
        /// <param name="cloneNotices">If true, the notice collection of the calling object, should be cloned too and added to the cloned article.</param>
        /// <param name="createNewNameWithCounter">If true, a new clone name with an counter should be build</param>
        public void Clone(ArticleSummary clonedArticle, bool cloneImages = true, bool cloneDocuments = true, bool cloneNotices = true, bool createNewNameWithCounter = true)
        {
            // These four values are copied before the name loop below, because that loop compares
            // ArticleType and ManagementType on the clone; if they were set later, duplicates
            // would be searched for under the clone's old type values.
            clonedArticle.ArticleType = ArticleType;
            clonedArticle.ArticleVariation = ArticleVariation;
            clonedArticle.SortingNumber = SortingNumber;
            clonedArticle.ManagementType = ManagementType;
            // If createNewNameWithCounter is false, nameString keeps the source name and is
            // applied unchanged further down, so the clone gets exactly the same name.
            string nameString = Name;
            TranslationController.CopyTranslations(this, clonedArticle);
            if (createNewNameWithCounter)
            {
                // Numbering starts at 2. For a source named "Drill", the first candidate is "Drill
                // 2". If another summary with CommonName "Drill 2" has the same article type and
                // management type, the loop tries "Drill 3", and so on until no match remains.
                int counter = 2;
                nameString = String.Format("{0} {1}", Name, counter);
                clonedArticle.Name = nameString;
                // The formatted name is the RTF form of the plain name: block start, a space, the
                // RTF-unicode-escaped name, then block end; it is rebuilt each time the plain name
                // changes.
                clonedArticle.FormattedName = String.Format("{0} {1}{2}", RtfController.RtfBlockStart, ExportFileController.GetRtfUnicodeEscapedString(nameString.ToString(), true), RtfController.RtfBlockEnd);
                // The search compares the CommonName of existing summaries against the clone's new
                // Name, and it excludes the clone itself, so a clone already in the collection
                // does not collide with its own name. Each try rescans every article summary in
                // the data collection.
                while (_dataCollection.ArticleSummaries.FirstOrDefault(sum => sum.CommonName == clonedArticle.Name && sum.ArticleType == clonedArticle.ArticleType && sum.ManagementType == clonedArticle.ManagementType && sum != clonedArticle) != null)
                {
                    counter++;
                    nameString = String.Format("{0} {1}", Name, counter);
                    clonedArticle.Name = nameString;
                    clonedArticle.FormattedName = String.Format("{0} {1}{2}", RtfController.RtfBlockStart, ExportFileController.GetRtfUnicodeEscapedString(nameString.ToString(), true), RtfController.RtfBlockEnd);
                }
            }
            // Only non-standard bulk prices are cloned into the list; the standard bulk price is
            // copied separately below into the clone's own standard price object, which must
            // already exist.
            foreach (BulkPrice bulkPrice in BulkPrices)
            {
                if (!bulkPrice.IsArticleStandard)
                {
                    BulkPrice clonedPrice = new BulkPrice();
                    bulkPrice.Clone(clonedPrice);
                    clonedArticle.BulkPrices.Add(clonedPrice);
                }

            }
            // The standard price is copied into the clone's existing object rather than replaced,
            // so the Price*General/Dynamic properties of the clone, which read from that object,
            // see the copied values.
            _standardBulkPrice.Clone(clonedArticle._standardBulkPrice);
            // RebuildPrices runs only after both the extra bulk prices and the standard price are
            // in place on the clone.
            clonedArticle.RebuildPrices();
            // The name and formatted name are assigned again after the price steps, from
            // nameString. This is either the numbered name found above or the unchanged source
            // name.
            clonedArticle.Name = nameString;
            clonedArticle.FormattedName = String.Format("{0} {1}{2}", RtfController.RtfBlockStart, ExportFileController.GetRtfUnicodeEscapedString(nameString.ToString(), true), RtfController.RtfBlockEnd);
            clonedArticle.Manufacturer = Manufacturer;
            clonedArticle.ManufacturerName = ManufacturerName;
            clonedArticle.Barcode = Barcode;
            clonedArticle.ArticleBarcodeGenericNumberHashcode = ArticleBarcodeGenericNumberHashcode;
            clonedArticle.ArticleGroup = this.ArticleGroup;
            // ToList gives the clone its own list of availability groups, so adding or removing
            // groups on one article does not change the other. The group objects themselves are
            // shared.
            clonedArticle.AvailabilityGroups = AvailabilityGroups.ToList();
            clonedArticle.Trade = this.Trade;
            clonedArticle.ReleaseGroup = this.ReleaseGroup;
            clonedArticle.CreateNotification = CreateNotification;
            CloneWeightsVolumes(clonedArticle);
            clonedArticle.RealizzerArticleName = RealizzerArticleName;
            clonedArticle.PythaArticleName = PythaArticleName;
            clonedArticle.EasyRaumArticleName = EasyRaumArticleName;
            clonedArticle.SketchUpArticleName = SketchUpArticleName;
            clonedArticle.LiNearArticleName = LiNearArticleName;
            clonedArticle.Addition = Addition;
            clonedArticle.Addition2 = Addition2;
            clonedArticle.Addition3 = Addition3;
            clonedArticle.AmountFormula = AmountFormula;
            clonedArticle.Unit = Unit;
            clonedArticle.SecondaryUnit = SecondaryUnit;
            clonedArticle.SecondaryUnitExchangeFactor = SecondaryUnitExchangeFactor;
            clonedArticle.RentalScale = this.RentalScale;
            clonedArticle.MinimumQuantity = MinimumQuantity;
            clonedArticle.DefaultDaily = DefaultDaily;
            clonedArticle.IsGrossPrice = IsGrossPrice;
            clonedArticle.Tax = this.Tax;
            clonedArticle.Taric = Taric;
            clonedArticle.UseSerials = UseSerials;
            clonedArticle.UseTransportInsurance = UseTransportInsurance;
            clonedArticle.Details = Details;
            clonedArticle.NationalIncomeAccount = NationalIncomeAccount;
            clonedArticle.InternationalIncomeAccount = InternationalIncomeAccount;
            clonedArticle.FiscalUnityIncomeAccount = FiscalUnityIncomeAccount;
            clonedArticle.EconomicUnionIncomeAccount = EconomicUnionIncomeAccount;
            clonedArticle.NationalExpenseAccount = NationalExpenseAccount;
            clonedArticle.InternationalExpenseAccount = InternationalExpenseAccount;
            clonedArticle.FiscalUnityExpenseAccount = FiscalUnityExpenseAccount;
            clonedArticle.EconomicUnionExpenseAccount = EconomicUnionExpenseAccount;
            clonedArticle.MaximumDiscount = MaximumDiscount;
            clonedArticle.UseCentralizedOrderPosition = UseCentralizedOrderPosition;
            clonedArticle.IsVisibleInWebShop = IsVisibleInWebShop;
            clonedArticle.WebShopDescription = WebShopDescription;
            clonedArticle.WebShopDescription2 = WebShopDescription2;
            clonedArticle.WebShopName = WebShopName;
            clonedArticle.SeoFocusKeyphrase = SeoFocusKeyphrase;
            clonedArticle.SeoMetaDescription = SeoMetaDescription;
            clonedArticle.SeoTitle = SeoTitle;
            clonedArticle.CashbackValue = CashbackValue;
            clonedArticle.CountryOfOrigin = CountryOfOrigin;
            clonedArticle.EndOfLife = EndOfLife;
            clonedArticle.LastTimeBuy = LastTimeBuy;
            clonedArticle.IsNotReturnable = IsNotReturnable;
            clonedArticle.DynamicUnit = DynamicUnit;
            clonedArticle.Info = Info;
            clonedArticle.Info2 = Info2;
            clonedArticle.Info3 = Info3;
            clonedArticle.FormattedInfo = FormattedInfo;
            clonedArticle.FormattedInfo2 = FormattedInfo2;
            clonedArticle.FormattedInfo3 = FormattedInfo3;
            clonedArticle.DirectoryDocumentPath = DirectoryDocumentPath;
            // Device check templates are cloned one by one and re-pointed at the clone, so the
            // clone owns its own template objects instead of sharing the source's.
            foreach (ArticleSummaryDeviceCheckTemplate template in ArticleSummaryDeviceCheckTemplates)
            {
                ArticleSummaryDeviceCheckTemplate clonedTemplate = new ArticleSummaryDeviceCheckTemplate();
                template.Clone(ref clonedTemplate);
                clonedTemplate.ArticleSummary = clonedArticle;
                clonedArticle.ArticleSummaryDeviceCheckTemplates.Add(clonedTemplate);
            }
            clonedArticle.DeviceCheckOrder = DeviceCheckOrder;
            clonedArticle.Shortname = Shortname;
            clonedArticle.Popup = Popup;
            clonedArticle.MinimumMargin = MinimumMargin;
            clonedArticle.OrderScale = OrderScale;
            clonedArticle.CostCenter = this.CostCenter;
            clonedArticle.CounterCostCenter = CounterCostCenter;
            clonedArticle.AverageBuyingPrice = AverageBuyingPrice;
            clonedArticle.AveragePurchasingPriceNormalized = AveragePurchasingPriceNormalized;
            clonedArticle.IsGeneralKickbackable = IsGeneralKickbackable;
            clonedArticle.IsScanRequired = IsScanRequired;
            clonedArticle.IsNotVisible = IsNotVisible;
            clonedArticle.IsChecked = IsChecked;
            clonedArticle.CreateNotification = CreateNotification;
            clonedArticle.IsAccessories = IsAccessories;
            clonedArticle.AffectsExistingProjectCalculationsStartingAtValue = AffectsExistingProjectCalculationsStartingAtValue;
            clonedArticle.IsRestrictedDisposable = IsRestrictedDisposable;
            clonedArticle.IsAutomaticDisposal = IsAutomaticDisposal;
            clonedArticle.TransferToBelvidorOthers = TransferToBelvidorOthers;
            clonedArticle.AverageReplacementPrice = AverageReplacementPrice;
            clonedArticle.AverageInsuranceValue = AverageInsuranceValue;
            clonedArticle.PurchaseQuantityEqualsSalesQuantity = PurchaseQuantityEqualsSalesQuantity;
            clonedArticle.HasWorkingdays = HasWorkingdays;
            clonedArticle.IsComponent = IsComponent;
            clonedArticle.HasComponents = HasComponents;
            clonedArticle.MaxAmountContainerChildren = MaxAmountContainerChildren;
            // Documents are replaced only when cloning is requested and the source has at least
            // one. With an empty or null list, the clone's existing Documents stay as they were.
            if (cloneDocuments && Documents != null && Documents.Count > 0)
            {
                List<Document> clonedDocuments = new List<Document>();
                for (int i = 0; i < Documents.Count; i++)
                {
                    // A source document without a loaded file is loaded first, so the clone copies
                    // the file contents rather than an empty file.
                    if (Documents[i].File == null)
                    {
                        Documents[i].LoadFile(false);
                    }
                    Document clonedDocument = new Document();
                    Documents[i].Clone(ref clonedDocument, false);
                    // The flags mark the copy as loaded but not stored and unchanged, so it is
                    // handled as a new record on the next store.
                    clonedDocument.IsLoaded = true;
                    clonedDocument.IsStored = false;
                    clonedDocument.HasChanged = false;
                    clonedDocuments.Add(clonedDocument);
                }
                clonedArticle.Documents = clonedDocuments;
            }
            // Images follow the same pattern as documents; an unloaded file is loaded via
            // LoadFile() before copying.
            if (cloneImages && Images != null && Images.Count > 0)
            {
                List<Image> clonedImages = new List<Image>();
                for (int i = 0; i < Images.Count; i++)
                {
                    if (Images[i].File == null)
                    {
                        Images[i].LoadFile();
                    }
                    Image clonedImage = new Image();
                    Images[i].Clone(ref clonedImage, false);
                    clonedImage.IsLoaded = true;
                    clonedImage.IsStored = false;
                    clonedImage.HasChanged = false;
                    clonedImages.Add(clonedImage);
                }
                clonedArticle.Images = clonedImages;
            }
            // Notices are cloned like documents but have no file to load first.
            if (cloneNotices && Notices != null && Notices.Count > 0)
            {
                List<Notice> clonedNotices = new List<Notice>();
                for (int i = 0; i < Notices.Count; i++)
                {
                    Notice clonedNotice = new Notice();
                    Notices[i].Clone(ref clonedNotice, false);
                    clonedNotice.IsLoaded = true;
                    clonedNotice.IsStored = false;
                    clonedNotice.HasChanged = false;
                    clonedNotices.Add(clonedNotice);
                }
                clonedArticle.Notices = clonedNotices;
            }
            // Container children are copied into the clone's list in memory only; unlike article
            // references, they are not passed to StoringProcessor here.
            CloneContainerChildren(clonedArticle);
            clonedArticle.IsOffsetContainer = IsOffsetContainer;
            // Article references are added to the shared data collection and handed to
            // StoringProcessor during Clone itself, not when the clone is later stored.
            CloneArticleReferences(clonedArticle);
            // Property values are always cloned, with their own collections. There is no flag to
            // switch this step off.
            if (PropertyValues != null && PropertyValues.Count > 0)
            {
                List<Generic.PropertyValue> clonedPropertyValues = new List<Generic.PropertyValue>();
                for (int i = 0; i < PropertyValues.Count; i++)
                {
                    bool cloneCollections = true;
                    Generic.PropertyValue clonedPropertyValue = new Generic.PropertyValue(_configuration, _client);
                    PropertyValues[i].Clone(ref clonedPropertyValue, cloneCollections);
                    clonedPropertyValue.IsLoaded = true;
                    clonedPropertyValue.IsStored = false;
                    clonedPropertyValue.HasChanged = false;
                    // OwnerHashcode is taken from the clone at this point, so the clone's Hashcode
                    // must already be set when Clone is called; otherwise the values are bound to
                    // whatever hashcode it has now.
                    clonedPropertyValue.OwnerHashcode = clonedArticle.Hashcode;
                    clonedPropertyValues.Add(clonedPropertyValue);
                }
                clonedArticle.PropertyValues = clonedPropertyValues;
            }
            // Null entries in Supplies are skipped. Each copy is linked to the clone through
            // ArticleSummaryHashcode, which has the same hashcode precondition as the property
            // values above.
            if (Supplies != null)
            {
                foreach (Supply supply in Supplies)
                {
                    if (supply != null)
                    {
                        Supply clonedSupply = new Supply(_configuration, _client);
                        supply.Clone(ref clonedSupply);
                        clonedSupply.IsLoaded = true;
                        clonedSupply.IsStored = false;
                        clonedSupply.ArticleSummaryHashcode = clonedArticle.Hashcode;
                        clonedArticle.Supplies.Add(clonedSupply);
                    }
                }
                // The clone's whole Supplies list is handed to StoringProcessor, including any
                // entries it held before cloning, not only the new copies.
                StoringProcessor.HandleStorable(clonedArticle.Supplies);
            }
        }

        /// <summary>
        /// Clones the weights and volumes.
        /// </summary>
        /// <param name="clonedArticle">The cloned article.</param>
        public void CloneWeightsVolumes(ArticleSummary clonedArticle)
        {
            // Copies the article's own dimensions and weight and the case dimensions and weight.
            // It is public, so callers can copy just these values without a full Clone.
            clonedArticle.Height = Height;
            clonedArticle.Width = Width;
            clonedArticle.Length = Length;
            clonedArticle.Weight = Weight;
            clonedArticle.CaseHeight = CaseHeight;
            clonedArticle.CaseWidth = CaseWidth;
            clonedArticle.CaseLength = CaseLength;
            clonedArticle.CaseWeight = CaseWeight;
        }

        /// <summary>
        /// Clones the article references.
        /// </summary>
        /// <param name="clonedArticle">The cloned article.</param>
        public void CloneArticleReferences(ArticleSummary clonedArticle)
        {
            // References whose source is this article are found through the hashcode index. ToList
            // takes a snapshot first, because the loop adds new references to the same collection.
            // The target article is shared, not cloned, so a clone points at the same targets as
            // its source.
            foreach(ArticleReference reference in _dataCollection.ArticleReferences.Index.GetIndexed(ar => ar.SourceArticleSummaryHashcode, Hashcode).ToList())
            {
                ArticleReference newReference = new ArticleReference();
                // Each new reference is marked loaded, then given the clone as source and the
                // source's settings. It is added to the data collection and passed to
                // StoringProcessor at once, one reference per call.
                newReference.IsLoaded = true;
                newReference.SourceArticleSummary = clonedArticle;
                newReference.TargetArticleSummary = reference.TargetArticleSummary;
                newReference.DefaultAmount = reference.DefaultAmount;
                newReference.IsCharged = reference.IsCharged;
                newReference.ShowPrices = reference.ShowPrices;
                newReference.AddPriceToBasePosition = reference.AddPriceToBasePosition;
                newReference.Notice = reference.Notice;
                newReference.UseOwnDimensions = reference.UseOwnDimensions;
                newReference.UseOwnWeights = reference.UseOwnWeights;
                newReference.DisplayOrder = reference.DisplayOrder;
                _dataCollection.ArticleReferences.Add(newReference);
                StoringProcessor.HandleStorable(newReference);
            }
        }

        /// <summary>
        /// Clones the container children.
        /// </summary>
        /// <param name="clonedArticle">The cloned article.</param>
        public void CloneContainerChildren(ArticleSummary clonedArticle)
        {
            // Each container child is cloned and re-parented to the clone, so later edits to the
            // clone's children do not touch the source article's children.
            foreach (ContainerArticleChild reference in ContainerArticleChildren)
            {
                ContainerArticleChild newReference = new ContainerArticleChild();
                reference.Clone(ref newReference);
                newReference.ParentSummary = clonedArticle;
                clonedArticle.ContainerArticleChildren.Add(newReference);
            }
        }
        /// <summary>
        /// Each price property stores nothing on the article itself: the getter reads the standard
        /// bulk price and the setter writes it there. SetPropertyField then receives a local copy
        /// of the previous value together with the new value and the property name.
        /// </summary>
        [StorableProperty]
        public decimal Price1GeneralPrice { get { return _standardBulkPrice.Price1GeneralPrice; } set { decimal oldValue = _standardBulkPrice.Price1GeneralPrice; _standardBulkPrice.Price1GeneralPrice = value; SetPropertyField(ref oldValue, value, "Price1GeneralPrice"); } }
        [StorableProperty]
        public decimal Price2GeneralPrice { get { return _standardBulkPrice.Price2GeneralPrice; } set { decimal oldValue = _standardBulkPrice.Price2GeneralPrice; _standardBulkPrice.Price2GeneralPrice = value; SetPropertyField(ref oldValue, value, "Price2GeneralPrice"); } }
        [StorableProperty]
        public decimal Price3GeneralPrice { get { return _standardBulkPrice.Price3GeneralPrice; } set { decimal oldValue = _standardBulkPrice.Price3GeneralPrice; _standardBulkPrice.Price3GeneralPrice = value; SetPropertyField(ref oldValue, value, "Price3GeneralPrice"); } }
        [StorableProperty]
        public decimal Price4GeneralPrice { get { return _standardBulkPrice.Price4GeneralPrice; } set { decimal oldValue = _standardBulkPrice.Price4GeneralPrice; _standardBulkPrice.Price4GeneralPrice = value; SetPropertyField(ref oldValue, value, "Price4GeneralPrice"); } }
        [StorableProperty]
        public decimal Price5GeneralPrice { get { return _standardBulkPrice.Price5GeneralPrice; } set { decimal oldValue = _standardBulkPrice.Price5GeneralPrice; _standardBulkPrice.Price5GeneralPrice = value; SetPropertyField(ref oldValue, value, "Price5GeneralPrice"); } }
        /// <summary>
        /// The dynamic price properties follow the same pattern for the five dynamic price slots of
        /// the standard bulk price.
        /// </summary>
        [StorableProperty]
        public decimal Price1DynamicPrice { get { return _standardBulkPrice.Price1DynamicPrice; } set { decimal oldValue = _standardBulkPrice.Price1DynamicPrice; _standardBulkPrice.Price1DynamicPrice = value; SetPropertyField(ref oldValue, value, "Price1DynamicPrice"); } }
        [StorableProperty]
        public decimal Price2DynamicPrice { get { return _standardBulkPrice.Price2DynamicPrice; } set { decimal oldValue = _standardBulkPrice.Price2DynamicPrice; _standardBulkPrice.Price2DynamicPrice = value; SetPropertyField(ref oldValue, value, "Price2DynamicPrice"); } }
        [StorableProperty]
        public decimal Price3DynamicPrice { get { return _standardBulkPrice.Price3DynamicPrice; } set { decimal oldValue = _standardBulkPrice.Price3DynamicPrice; _standardBulkPrice.Price3DynamicPrice = value; SetPropertyField(ref oldValue, value, "Price3DynamicPrice"); } }
        [StorableProperty]
        public decimal Price4DynamicPrice { get { return _standardBulkPrice.Price4DynamicPrice; } set { decimal oldValue = _standardBulkPrice.Price4DynamicPrice; _standardBulkPrice.Price4DynamicPrice = value; SetPropertyField(ref oldValue, value, "Price4DynamicPrice"); } }
        [StorableProperty]
        public decimal Price5DynamicPrice { get { return _standardBulkPrice.Price5DynamicPrice; } set { decimal oldValue = _standardBulkPrice.Price5DynamicPrice; _standardBulkPrice.Price5DynamicPrice = value; SetPropertyField(ref oldValue, value, "Price5DynamicPrice"); } }
        /// <summary>
        /// The discountable flags for the five general and five dynamic prices are forwarded to the
        /// standard bulk price in the same way as the price values.
        /// </summary>
        [StorableProperty]
        public bool Price1GeneralIsDiscountable { get { return _standardBulkPrice.Price1GeneralIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price1GeneralIsDiscountable; _standardBulkPrice.Price1GeneralIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price1GeneralIsDiscountable"); } }
        [StorableProperty]
        public bool Price2GeneralIsDiscountable { get { return _standardBulkPrice.Price2GeneralIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price2GeneralIsDiscountable; _standardBulkPrice.Price2GeneralIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price2GeneralIsDiscountable"); } }
        [StorableProperty]
        public bool Price3GeneralIsDiscountable { get { return _standardBulkPrice.Price3GeneralIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price3GeneralIsDiscountable; _standardBulkPrice.Price3GeneralIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price3GeneralIsDiscountable"); } }
        [StorableProperty]
        public bool Price4GeneralIsDiscountable { get { return _standardBulkPrice.Price4GeneralIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price4GeneralIsDiscountable; _standardBulkPrice.Price4GeneralIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price4GeneralIsDiscountable"); } }
        [StorableProperty]
        public bool Price5GeneralIsDiscountable { get { return _standardBulkPrice.Price5GeneralIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price5GeneralIsDiscountable; _standardBulkPrice.Price5GeneralIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price5GeneralIsDiscountable"); } }
        [StorableProperty]
        public bool Price1DynamicIsDiscountable { get { return _standardBulkPrice.Price1DynamicIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price1DynamicIsDiscountable; _standardBulkPrice.Price1DynamicIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price1DynamicIsDiscountable"); } }
        [StorableProperty]
        public bool Price2DynamicIsDiscountable { get { return _standardBulkPrice.Price2DynamicIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price2DynamicIsDiscountable; _standardBulkPrice.Price2DynamicIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price2DynamicIsDiscountable"); } }
        [StorableProperty]
        public bool Price3DynamicIsDiscountable { get { return _standardBulkPrice.Price3DynamicIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price3DynamicIsDiscountable; _standardBulkPrice.Price3DynamicIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price3DynamicIsDiscountable"); } }
        [StorableProperty]
        public bool Price4DynamicIsDiscountable { get { return _standardBulkPrice.Price4DynamicIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price4DynamicIsDiscountable; _standardBulkPrice.Price4DynamicIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price4DynamicIsDiscountable"); } }
        [StorableProperty]
        public bool Price5DynamicIsDiscountable { get { return _standardBulkPrice.Price5DynamicIsDiscountable; } set { bool oldValue = _standardBulkPrice.Price5DynamicIsDiscountable; _standardBulkPrice.Price5DynamicIsDiscountable = value; SetPropertyField(ref oldValue, value, "Price5DynamicIsDiscountable"); } }
        /// <summary>
        /// The skonto flags for the five general and five dynamic prices complete the set forwarded
        /// to the standard bulk price.
        /// </summary>
        [StorableProperty]
        public bool Price1GeneralSkonto { get { return _standardBulkPrice.Price1GeneralSkonto; } set { bool oldValue = _standardBulkPrice.Price1GeneralSkonto; _standardBulkPrice.Price1GeneralSkonto = value; SetPropertyField(ref oldValue, value, "Price1GeneralSkonto"); } }
        [StorableProperty]
        public bool Price2GeneralSkonto { get { return _standardBulkPrice.Price2GeneralSkonto; } set { bool oldValue = _standardBulkPrice.Price2GeneralSkonto; _standardBulkPrice.Price2GeneralSkonto = value; SetPropertyField(ref oldValue, value, "Price2GeneralSkonto"); } }
        [StorableProperty]
        public bool Price3GeneralSkonto { get { return _standardBulkPrice.Price3GeneralSkonto; } set { bool oldValue = _standardBulkPrice.Price3GeneralSkonto; _standardBulkPrice.Price3GeneralSkonto = value; SetPropertyField(ref oldValue, value, "Price3GeneralSkonto"); } }
        [StorableProperty]
        public bool Price4GeneralSkonto { get { return _standardBulkPrice.Price4GeneralSkonto; } set { bool oldValue = _standardBulkPrice.Price4GeneralSkonto; _standardBulkPrice.Price4GeneralSkonto = value; SetPropertyField(ref oldValue, value, "Price4GeneralSkonto"); } }
        [StorableProperty]
        public bool Price5GeneralSkonto { get { return _standardBulkPrice.Price5GeneralSkonto; } set { bool oldValue = _standardBulkPrice.Price5GeneralSkonto; _standardBulkPrice.Price5GeneralSkonto = value; SetPropertyField(ref oldValue, value, "Price5GeneralSkonto"); } }
        [StorableProperty]
        public bool Price1DynamicSkonto { get { return _standardBulkPrice.Price1DynamicSkonto; } set { bool oldValue = _standardBulkPrice.Price1DynamicSkonto; _standardBulkPrice.Price1DynamicSkonto = value; SetPropertyField(ref oldValue, value, "Price1DynamicSkonto"); } }
        [StorableProperty]
        public bool Price2DynamicSkonto { get { return _standardBulkPrice.Price2DynamicSkonto; } set { bool oldValue = _standardBulkPrice.Price2DynamicSkonto; _standardBulkPrice.Price2DynamicSkonto = value; SetPropertyField(ref oldValue, value, "Price2DynamicSkonto"); } }
        [StorableProperty]
        public bool Price3DynamicSkonto { get { return _standardBulkPrice.Price3DynamicSkonto; } set { bool oldValue = _standardBulkPrice.Price3DynamicSkonto; _standardBulkPrice.Price3DynamicSkonto = value; SetPropertyField(ref oldValue, value, "Price3DynamicSkonto"); } }
        [StorableProperty]
        public bool Price4DynamicSkonto { get { return _standardBulkPrice.Price4DynamicSkonto; } set { bool oldValue = _standardBulkPrice.Price4DynamicSkonto; _standardBulkPrice.Price4DynamicSkonto = value; SetPropertyField(ref oldValue, value, "Price4DynamicSkonto"); } }
        [StorableProperty]
        public bool Price5DynamicSkonto { get { return _standardBulkPrice.Price5DynamicSkonto; } set { bool oldValue = _standardBulkPrice.Price5DynamicSkonto; _standardBulkPrice.Price5DynamicSkonto = value; SetPropertyField(ref oldValue, value, "Price5DynamicSkonto"); } }

        /// <summary>
        /// Gets the barcode.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns></returns>
        public string GetBarcode(Client client = null)
        {
            // The article's own barcode is the fallback. It is returned when no client can be
            // found or when no override for that client has a barcode.
            string barcode = Barcode;
            // Without an explicit client, the current client of the active data collection is
            // used; if there is no active data collection either, the plain barcode is returned.
            if (client == null && DataCollection.CurrentInstance != null)
            {
                client = DataCollection.CurrentInstance.CurrentClient;
            }
            if (client != null)
            {
                // Overrides are looked up for this client and this article's hashcode. The first
                // one whose Barcode is not null wins, so overrides without a barcode do not hide
                // the article barcode.
                ArticleSummaryClientOverride clientOverride = DataCollection.CurrentInstance.GetArticleSummaryClientOverrides(client, Hashcode).FirstOrDefault(co => co.Barcode != null);
                if (clientOverride != null)
                {
                    barcode = clientOverride.Barcode;
                }
            }
            return barcode;
        }

        #region IStoringEventListener implementation

        /// <summary>
        /// Is called before the related object is stored in the database
        /// </summary>
        /// <param name="args">The <see cref="StorableEventArgs" /> instance containing the event data.</param>
        public void OnBeforeObjectStored(StorableEventArgs args)
        {
            // Dependent object references are updated before the insert, so the article is written
            // with them in place.
            UpdateDependentObjectReferences();
        }

        /// <summary>
        /// Is called after the related object was stored in the database
        /// </summary>
        /// <param name="args">The <see cref="StorableEventArgs"></see> instance containing the event data.</param>
        public void OnObjectStored(StorableEventArgs args)
        {
            // Dependent objects are saved only after the article itself has been stored. A
            // "CREATED" history entry for this article follows.
            SaveDependentObjects();
            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "CREATED", HistoryParticipatorType.ArticleSummary, this, null, null, true);
        }

        /// <summary>
        /// Is called before updated
        /// </summary>
        /// <param name="args">The <see cref="StorableEventArgs"></see> instance containing the event data.</param>
        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {
            // Updates use the same pre-step as inserts, so references are refreshed before every
            // write of the article.
            UpdateDependentObjectReferences();
        }

        /// <summary>
        /// Handles the object updated event.
        /// </summary>
        /// <param name="args">The <see cref="StorableEventArgs" /> instance containing the event data.</param>
        public void OnObjectUpdated(StorableEventArgs args)
        {
            // Mirrors the stored hook: dependents are saved first, then an "EDITED" history entry
            // is written.
            SaveDependentObjects();
            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "EDITED", HistoryParticipatorType.ArticleSummary, this, null, null, true);
        }

        /// <summary>
        /// Is called after the related was deleted
        /// </summary>
        /// <param name="args">The <see cref="StorableEventArgs"></see> instance containing the event data.</param>
        public void OnObjectDeleted(StorableEventArgs args)
        {
            // Each container-child entry that GetParents returns for this article is flagged
            // deleted and removed from its parent's children list; entries without a parent are
            // only flagged.
            List<ContainerArticleChild> children = ContainerArticleChildrenController.GetParents(_dataCollection, this);
            children.ForEach(acc => {
                acc.IsDeleted = true;
                acc.ParentSummary?.ContainerArticleChildren.Remove(acc);
            });
            // All flagged entries go to StoringProcessor in one call, and the "DELETED" history
            // entry is written afterwards.
            StoringProcessor.HandleStorable(children);
            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "DELETED", HistoryParticipatorType.ArticleSummary, this, null, null, true);
        }

        /// <summary>
        /// Resets the loaded flags for the localy saved collections. With these reseted flags, the collections can be loaded from the server, anytime they are called. 
        /// </summary>
        public void ResetLoadedFlags()
        {
            // Clearing these three flags makes documents, images and notices count as not loaded,
            // so they are loaded again the next time they are accessed.
            DocumentsLoaded = false;
            ImagesLoaded = false;
            NoticesLoaded = false;
        }

        #endregion
    }
}
