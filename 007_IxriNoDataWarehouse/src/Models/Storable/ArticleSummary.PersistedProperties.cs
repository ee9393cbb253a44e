/*
 * Declares the stored and derived properties of the article summary, as one part of a partial
 * class. Most members are thin wrappers: the getter returns a private backing field and the setter
 * passes the new value to SetPropertyField, and those marked with StorableProperty are the ones
 * picked up by the storing attributes. Text members such as Name, Shortname and the Info variants
 * have no fields here and read and write the translation entry for the default UI language in
 * Translations. Some getters derive their value instead: MaximumDiscount and the income accounts
 * fall back to the article group, the IsHidden-style flags invert stored flags, and OffsetAmount
 * rebuilds a sum from container links behind a timed cache. Price1GeneralGrossPriceColumn turns
 * the general price into display text, gated by a user right.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class ArticleSummary : StorableBase, IImportable, IExportable, ISuggestion, IPropertyValueHolder, IPopupStorable, IStoringEventListener, IComparable
    {
        #region Persisted Properties

        /// <summary>
        /// Like the other StorableProperty members below, the getter returns the backing field
        /// unchanged and the setter hands the value to SetPropertyField by reference, so any
        /// comparison or change handling happens inside that call, not here.
        /// </summary>
        [StorableProperty]
        public RentalScale RentalScale
        {
            get
            {
                return _rentalScale;
            }
            set
            {
                SetPropertyField(ref _rentalScale, value);
            }
        }

        [StorableProperty]
        public int MinimumQuantity
        {
            get
            {
                return _minimumQuantity;
            }
            set
            {
                SetPropertyField(ref _minimumQuantity, value);
            }
        }

        [StorableProperty]
        public bool DefaultDaily
        {
            get
            {
                return _defaultDaily;
            }
            set
            {
                SetPropertyField(ref _defaultDaily, value);
            }
        }

        [StorableProperty]
        public bool IsGrossPrice
        {
            get
            {
                return _isGrossPrice;
            }
            set
            {
                SetPropertyField(ref _isGrossPrice, value);
            }
        }

        /// <summary>
        /// Name has neither a backing field nor a StorableProperty attribute. It reads the
        /// translation for TranslationController.DefaultUILanguage from Translations, and the
        /// null-conditional makes the getter return null instead of throwing when that language has
        /// no entry.
        /// </summary>
        public string Name
        {
            get
            {
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.Name;
            }
            set
            {
                // The setter uses GetOrAddTranslation rather than GetTranslation and dereferences
                // the result without a null check, so it relies on that call returning an entry
                // even when none exists yet; only the default UI language's entry is written.
                TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).Name = value;
            }
        }

        /// <summary>
        /// Info, FormattedInfo, Info2, FormattedInfo2, Info3 and FormattedInfo3 follow the same
        /// pattern as Name, each mapped to the like-named member of the default-language
        /// translation; other languages are not reachable through these properties.
        /// </summary>
        public string Info
        {
            get
            {
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.Info;
            }
            set
            {
                TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).Info = value;
            }
        }

        /// <summary>
        /// FormattedInfo is kept separately from Info in the translation and nothing here derives
        /// one from the other, so code that changes Info must also set this one if both are to
        /// match.
        /// </summary>
        public string FormattedInfo
        {
            get
            {
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.FormattedInfo;
            }
            set
            {
                TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).FormattedInfo = value;
            }
        }

        public string Info2
        {
            get
            {
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.Info2;
            }
            set
            {
                TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).Info2 = value;
            }
        }

        public string FormattedInfo2
        {
            get
            {
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.FormattedInfo2;
            }
            set
            {
                TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).FormattedInfo2 = value;
            }
        }

        public string Info3
        {
            get
            {
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.Info3;
            }
            set
            {
                TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).Info3 = value;
            }
        }

        public string FormattedInfo3
        {
            get
            {
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.FormattedInfo3;
            }
            set
            {
                TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).FormattedInfo3 = value;
            }
        }


        [StorableProperty]
        public bool UseSerials
        {
            get
            {
                return _useSerials;
            }
            set
            {
                SetPropertyField(ref _useSerials, value);
            }
        }

        [StorableProperty]
        public bool UseTransportInsurance
        {
            get
            {
                return _useTransportInsurance;
            }
            set
            {
                SetPropertyField(ref _useTransportInsurance, value);
            }
        }

        /// <summary>
        /// RealizzerArticleName through LiNearArticleName are independent stored strings with no
        /// fallback to Name; null or empty values are returned as they are.
        /// </summary>
        [StorableProperty]
        public string RealizzerArticleName
        {
            get
            {
                return _realizzerArticleName;
            }
            set
            {
                SetPropertyField(ref _realizzerArticleName, value);
            }
        }

        [StorableProperty]
        public string PythaArticleName
        {
            get
            {
                return _pythaArticleName;
            }
            set
            {
                SetPropertyField(ref _pythaArticleName, value);
            }
        }

        [StorableProperty]
        public string EasyRaumArticleName
        {
            get
            {
                return _easyRaumArticleName;
            }
            set
            {
                SetPropertyField(ref _easyRaumArticleName, value);
            }
        }

        [StorableProperty]
        public string SketchUpArticleName
        {
            get
            {
                return _sketchUpArticleName;
            }
            set
            {
                SetPropertyField(ref _sketchUpArticleName, value);
            }
        }

        [StorableProperty]
        public string LiNearArticleName
        {
            get
            {
                return _liNearArticleName;
            }
            set
            {
                SetPropertyField(ref _liNearArticleName, value);
            }
        }

        /// <summary>
        /// The attribute marks the device check templates as a child collection with DeleteChildren
        /// and DeleteRemovedChildren set; the setter only runs when the whole list reference is
        /// replaced, so adding to or removing from the existing list does not pass through
        /// SetPropertyField.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.Children, DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<ArticleSummaryDeviceCheckTemplate> ArticleSummaryDeviceCheckTemplates
        {
            get
            {
                return _articleSummaryDeviceCheckTemplates;
            }
            set
            {
                SetPropertyField(ref _articleSummaryDeviceCheckTemplates, value);
            }
        }

        [StorableProperty]
        public int DeviceCheckOrder
        {
            get
            {
                return _deviceCheckOrder;
            }
            set
            {
                SetPropertyField(ref _deviceCheckOrder, value);
            }
        }

        /// <summary>
        /// Shortname belongs with the translated text properties above: it is held per language in
        /// Translations, not in a field of this class, and reads as null when the default UI
        /// language has no entry.
        /// </summary>
        public string Shortname
        {
            get
            {
                return TranslationController.GetTranslation(Translations, TranslationController.DefaultUILanguage)?.Shortname;
            }
            set
            {
                TranslationController.GetOrAddTranslation(Translations, TranslationController.DefaultUILanguage).Shortname = value;
            }
        }

        /// <summary>
        /// The margin, average price and revenue values are plain stored decimals; nothing in this
        /// class part computes them or checks their range, so negative values are kept as given.
        /// </summary>
        [StorableProperty]
        public decimal MinimumMargin
        {
            get
            {
                return _minimumMargin;
            }
            set
            {
                SetPropertyField(ref _minimumMargin, value);
            }
        }

        [StorableProperty]
        public decimal AverageSellingPrice
        {
            get
            {
                return _averageSellingPrice;
            }
            set
            {
                SetPropertyField(ref _averageSellingPrice, value);
            }
        }

        [StorableProperty]
        public decimal AverageBuyingPrice
        {
            get
            {
                return _averageBuyingPrice;
            }
            set
            {
                SetPropertyField(ref _averageBuyingPrice, value);
            }
        }

        [StorableProperty]
        public decimal AverageRevenue
        {
            get
            {
                return _averageRevenue;
            }
            set
            {
                SetPropertyField(ref _averageRevenue, value);
            }
        }

        [StorableProperty]
        public decimal SetupTime1
        {
            get
            {
                return _setupTime1;
            }
            set
            {
                SetPropertyField(ref _setupTime1, value);
            }
        }

        [StorableProperty]
        public decimal SetupTime2
        {
            get
            {
                return _setupTime2;
            }
            set
            {
                SetPropertyField(ref _setupTime2, value);
            }
        }

        [StorableProperty]
        public decimal SetupTimePrice
        {
            get
            {
                return _setupTimePrice;
            }
            set
            {
                SetPropertyField(ref _setupTimePrice, value);
            }
        }

        /// <summary>
        /// ColumnOverrideName pins the storage column name; here it equals the property name, so
        /// renaming the property would leave the column name unchanged.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "OrderScale")]
        public OrderScale OrderScale
        {
            get
            {
                return _orderScale;
            }
            set
            {
                SetPropertyField(ref _orderScale, value);
            }
        }

        /// <summary>
        /// helper variable for a "checkbox" beside the article in selectboxes
        /// </summary>
        [StorableProperty]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                SetPropertyField(ref _isChecked, value);
            }
        }

        [StorableProperty]
        public bool IsNotVisible
        {
            get
            {
                return _isNotVisible;
            }
            set
            {
                SetPropertyField(ref _isNotVisible, value);
            }
        }

        [StorableProperty]
        public decimal AffectsExistingProjectCalculationsStartingAtValue
        {
            get
            {
                return _affectsExistingProjectCalculationsStartingAtValue;
            }
            set
            {
                SetPropertyField(ref _affectsExistingProjectCalculationsStartingAtValue, value);
            }
        }

        [StorableProperty]
        public bool IsRestrictedDisposable
        {
            get
            {
                return _isRestrictedDisposable;
            }
            set
            {
                SetPropertyField(ref _isRestrictedDisposable, value);
            }
        }

        [StorableProperty]
        public bool IsAutomaticDisposal
        {
            get
            {
                return _isAutomaticDisposal;
            }
            set
            {
                SetPropertyField(ref _isAutomaticDisposal, value);
            }
        }

        [StorableProperty]
        public decimal AverageReplacementPrice
        {
            get
            {
                return _averageReplacementPrice;
            }
            set
            {
                SetPropertyField(ref _averageReplacementPrice, value);
            }
        }

        [StorableProperty]
        public decimal AverageInsuranceValue
        {
            get
            {
                return _averageInsuranceValue;
            }
            set
            {
                SetPropertyField(ref _averageInsuranceValue, value);
            }
        }

        [StorableProperty]
        public bool PurchaseQuantityEqualsSalesQuantity
        {
            get
            {
                return _purchaseQuantityEqualsSalesQuantity;
            }
            set
            {
                SetPropertyField(ref _purchaseQuantityEqualsSalesQuantity, value);
            }
        }

        [StorableProperty]
        public bool HasWorkingdays
        {
            get
            {
                return _hasWorkingdays;
            }
            set
            {
                SetPropertyField(ref _hasWorkingdays, value);
            }
        }

        [StorableProperty]
        public bool ChargedAmountVisibility
        {
            get
            {
                return _chargedAmountVisibility;
            }
            set
            {
                SetPropertyField(ref _chargedAmountVisibility, value);
            }
        }

        [StorableProperty]
        public bool DayFactorVisibility
        {
            get
            {
                return _dayFactorVisibility;
            }
            set
            {
                SetPropertyField(ref _dayFactorVisibility, value);
            }
        }

        [StorableProperty]
        public bool DiscountVisibility
        {
            get
            {
                return _discountVisibility;
            }
            set
            {
                SetPropertyField(ref _discountVisibility, value);
            }
        }

        /// <summary>
        /// As with OrderScale, the column name is fixed to ManagementType independently of the
        /// property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "ManagementType")]
        public ArticleManagementType ManagementType
        {
            get
            {
                return _managementType;
            }
            set
            {
                SetPropertyField(ref _managementType, value);
            }
        }

        [StorableProperty]
        public bool UseContainerDimensions
        {
            get
            {
                return _useContainerDimensions;
            }
            set
            {
                SetPropertyField(ref _useContainerDimensions, value);
            }
        }

        [StorableProperty]
        public bool EnforceIntegerAmounts
        {
            get
            {
                return _enforceIntegerAmounts;
            }
            set
            {
                SetPropertyField(ref _enforceIntegerAmounts, value);
            }
        }

        [StorableProperty]
        public bool EnforcePositiveAmounts
        {
            get
            {
                return _enforcePositiveAmounts;
            }
            set
            {
                SetPropertyField(ref _enforcePositiveAmounts, value);
            }
        }

        [StorableProperty]
        public string Barcode
        {
            get
            {
                return _barcode;
            }
            set
            {
                SetPropertyField(ref _barcode, value);
            }
        }

        [StorableProperty]
        public string ArticleBarcodeGenericNumberHashcode
        {
            get
            {
                return _articleBarcodeGenericNumberHashcode;
            }
            set
            {
                SetPropertyField(ref _articleBarcodeGenericNumberHashcode, value);
            }
        }

        [StorableProperty]
        public string Details
        {
            get
            {
                return _details;
            }
            set
            {
                SetPropertyField(ref _details, value);
            }
        }

        [StorableProperty]
        public string Popup
        {
            get
            {
                return _popup;
            }
            set
            {
                SetPropertyField(ref _popup, value);
            }
        }

        [StorableProperty]
        public decimal AveragePurchasingPriceNormalized
        {
            get
            {
                return _averagePurchasingPriceNormalized;
            }
            set
            {
                SetPropertyField(ref _averagePurchasingPriceNormalized, value);
            }
        }

        /// <summary>
        /// BookedQuantity and ComingQuantity are stored values set from outside; this part does not
        /// derive them from the article instances.
        /// </summary>
        [StorableProperty]
        public decimal BookedQuantity
        {
            get
            {
                return _bookedQuantity;
            }
            set
            {
                SetPropertyField(ref _bookedQuantity, value);
            }
        }

        [StorableProperty]
        public decimal ComingQuantity
        {
            get
            {
                return _comingQuantity;
            }
            set
            {
                SetPropertyField(ref _comingQuantity, value);
            }
        }

        /// <summary>
        /// Only a strictly positive stored discount is used as it is; zero or a negative value
        /// falls back to the article group's MaximumDiscount, and to zero when there is no group.
        /// For example a stored 0 with a group at 15 returns 15, a stored 10 returns 10 whatever
        /// the group holds, and a stored -5 with no group returns 0.
        /// </summary>
        [StorableProperty]
        public decimal MaximumDiscount
        {
            get
            {
                decimal backshiftIfNull = decimal.Zero;
                // ArticleGroup may be null, so the fallback starts at zero and is replaced only
                // when a group exists.
                if (ArticleGroup != null)
                {
                    backshiftIfNull = ArticleGroup.MaximumDiscount;
                }
                return _maximumDiscount > decimal.Zero ? _maximumDiscount : backshiftIfNull;
            }
            set
            {
                // The setter stores the raw value, so a read can differ from what was set: setting
                // 0 does not make the property read 0 while the group has a positive maximum.
                SetPropertyField(ref _maximumDiscount, value);
            }
        }

        /// <summary>
        /// flag if the Articlesummary needs to be charged
        /// -> is shown in the Project-calculation
        /// -> included in the calculation
        /// </summary>
        [StorableProperty]
        public bool IsCharged
        {
            get
            {
                return _isCharged;
            }
            set
            {
                SetPropertyField(ref _isCharged, value);
            }
        }

        [StorableProperty]
        public bool ShowPrices
        {
            get
            {
                return _showPrices;
            }
            set
            {
                SetPropertyField(ref _showPrices, value);
            }
        }

        /// <summary>
        /// flag, if the ArticleSummary should be shown on the packlist or not
        /// </summary>
        [StorableProperty]
        public bool ShowOnPacklist
        {
            get
            {
                return _showOnPacklist;
            }
            set
            {
                SetPropertyField(ref _showOnPacklist, value);
            }
        }

        /// <summary>
        /// IsHidden is the negation of IsCharged and is not stored on its own; both views share the
        /// single field _isCharged.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return !IsCharged;
            }
            set
            {
                // Unlike the IsCharged setter, this writes _isCharged directly rather than through
                // SetPropertyField.
                _isCharged = !value;
            }
        }

        /// <summary>
        /// The same inversion as IsHidden, over ShowPrices and its field _showPrices, also written
        /// directly by the setter.
        /// </summary>
        public bool PricesAreHidden
        {
            get
            {
                return !ShowPrices;
            }
            set
            {
                _showPrices = !value;
            }
        }

        /// <summary>
        /// The same inversion for the packlist flag, sharing _showOnPacklist with ShowOnPacklist.
        /// </summary>
        public bool IsHiddenOnPacklist
        {
            get
            {
                return !ShowOnPacklist;
            }
            set
            {
                _showOnPacklist = !value;
            }
        }

        [StorableProperty]
        public bool IgnoreForDispo
        {
            get
            {
                return _ignoreForDispo;
            }
            set
            {
                SetPropertyField(ref _ignoreForDispo, value);
            }
        }

        [StorableProperty]
        public bool IsOptionalPosition
        {
            get
            {
                return _isOptionalPosition;
            }
            set
            {
                SetPropertyField(ref _isOptionalPosition, value);
            }
        }

        [StorableProperty]
        public bool IgnoreDimensions
        {
            get
            {
                return _ignoreDimensions;
            }
            set
            {
                SetPropertyField(ref _ignoreDimensions, value);
            }
        }

        [StorableProperty]
        public bool IgnoreWeights
        {
            get
            {
                return _ignoreWeights;
            }
            set
            {
                SetPropertyField(ref _ignoreWeights, value);
            }
        }

        [StorableProperty]
        public bool IgnoreForDelivery
        {
            get
            {
                return _ignoreForDelivery;
            }
            set
            {
                SetPropertyField(ref _ignoreForDelivery, value);
            }
        }

        [StorableProperty]
        public bool IsGeneralKickbackable
        {
            get
            {
                return _isGeneralKickbackable;
            }
            set
            {
                SetPropertyField(ref _isGeneralKickbackable, value);
            }
        }

        /// <summary>
        /// <para> ARE A:
        /// For instance, if you have a cubboard with a weight of 5 kg, and you want to assign
        /// the weight of the articleinstances assigned to the article to the cubboard,
        /// then you have to state this explicitly. If this flag is false, then the articleinstances
        /// are not included in the calculation of the cubboard - only the cubboard itself.</para>
        /// 
        /// <para> IS A:
        /// Evaluates if the total weight or area is the sum of its articleinstances and not
        /// the container itself. Offset articles are articles, which are listed in the calculation
        /// in addition to the container and need to be hidden when printing the list without
        /// their price because the container-articleinstance covers them.</para>
        /// </summary>
        [StorableProperty]
        public bool IsOffsetContainer
        {
            // OffsetAmount below counts only container links whose parent summary has this flag
            // set.
            get
            {
                return _isOffsetContainer;
            }
            set
            {
                SetPropertyField(ref _isOffsetContainer, value);
            }
        }

        [StorableProperty]
        public int MaxAmountContainerChildren
        {
            get
            {
                return _maxAmountContainerChildren;
            }
            set
            {
                SetPropertyField(ref _maxAmountContainerChildren, value);
            }
        }

        /// <summary>
        /// The getter serves _offsetAmountCached until _offsetAmountCacheExpirationTime has passed,
        /// compared with local DateTime.Now. It then rebuilds the value from the container links of
        /// this summary and of its active instances and moves the expiry forward by
        /// _offsetAmountCacheDuration, so reads within that window see the same value even if links
        /// change.
        /// </summary>
        [StorableProperty]
        public decimal OffsetAmount
        {
            // The first sum takes the links GetParents returns for this summary and keeps those
            // with no ParentArticle, a parent summary flagged IsOffsetContainer, and UseOffset
            // set. For each it adds Quantity times the parent's count of non-archived instances:
            // links of quantity 2 to a parent with 3 active instances and quantity 1 to a parent
            // with 4 give 2*3 + 1*4 = 10. A null ParentSummary fails the ?? false test, so the
            // later ParentSummary access inside Sum only meets non-null parents.
            get
            {
                // Check if the cache has expired
                if (DateTime.Now > _offsetAmountCacheExpirationTime)
                {

                    // Reload the value for the cache            
                    decimal quantitySum =
                        (from cac in ContainerArticleChildrenController.GetParents(DataCollection.CurrentInstance, this)
                         where
                         cac.ParentArticle == null && // do not consider containers which are only used as part of other containers
                         (cac.ParentSummary?.IsOffsetContainer ?? false) &&
                         cac.UseOffset
                         select cac)
                     .ToList()
                    .Sum(cac => cac.Quantity * cac.ParentSummary.ArticleInstances.Count(ai => !ai.IsArchived));

                    // if its also a container in another kind of container calculation
                    // then count also the offsets of this child containers
                    foreach (ArticleInstance ai in ArticleInstances.Where(ai => !ai.IsArchived))
                    {
                        // Each active instance of this summary is then checked for its own
                        // container links, which covers instances that sit in another container
                        // calculation.
                        List<ContainerArticleChild> ips = ContainerArticleChildrenController.GetParents(DataCollection.CurrentInstance, ai);

                        // As a side effect, the getter updates IsOffsetPart on every active
                        // instance: true when any of its links uses offset, false otherwise.
                        // Archived instances keep whatever flag they had, and the flags only
                        // refresh when the cache has expired.
                        if (ips.Where(ip => ip.UseOffset).Count() > 0)
                        {
                            ai.IsOffsetPart = true;
                        }
                        else
                        {
                            ai.IsOffsetPart = false;
                        }

                        // Each instance adds at most 1, and only if some link uses offset, is
                        // optional and has zero quantity; several such links on one instance still
                        // add 1. Continuing the example, two qualifying instances raise 10 to 12.
                        if (ips.Where(ip => ip.UseOffset && ip.IsOptional == true && ip.Quantity == decimal.Zero).ToList().Count > 0)
                        {
                            quantitySum++;
                        }
                    }

                    // The sum and the new expiry are written only here; on a cache hit neither the
                    // sum nor the instance flags are recomputed.
                    _offsetAmountCached = quantitySum;
                    _offsetAmountCacheExpirationTime = DateTime.Now + _offsetAmountCacheDuration;
                }

                return _offsetAmountCached;

            }
            set
            {
                // Setting writes the cached value but leaves the expiry time alone, so the set
                // value is read back only until the current expiry passes; if the cache has
                // already expired, the next read recomputes and replaces it at once.
                SetPropertyField(ref _offsetAmountCached, value);
            }
        }

        [StorableProperty]
        public string SeoTitle
        {
            get
            {
                return _seoTitle;
            }
            set
            {
                SetPropertyField(ref _seoTitle, value);
            }
        }

        [StorableProperty]
        public string SeoMetaDescription
        {
            get
            {
                return _seoMetaDescription;
            }
            set
            {
                SetPropertyField(ref _seoMetaDescription, value);
            }
        }

        [StorableProperty]
        public string SeoFocusKeyphrase
        {
            get
            {
                return _seoFocusKeyphrase;
            }
            set
            {
                SetPropertyField(ref _seoFocusKeyphrase, value);
            }
        }

        /// <summary>
        /// The national expense account is stored in a column named AccountHashcode rather than
        /// after the property. The expense accounts return only their own field, with no group
        /// fallback.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "AccountHashcode")]
        public Account NationalExpenseAccount
        {
            get
            {
                return _nationalExpenseAccount;
            }
            set
            {
                SetPropertyField(ref _nationalExpenseAccount, value);
            }
        }

        [StorableProperty]
        public Account InternationalExpenseAccount
        {
            get
            {
                return _internationalExpenseAccount;
            }
            set
            {
                SetPropertyField(ref _internationalExpenseAccount, value);
            }
        }

        [StorableProperty]
        public Account EconomicUnionExpenseAccount
        {
            get
            {
                return _economicUnionExpenseAccount;
            }
            set
            {
                SetPropertyField(ref _economicUnionExpenseAccount, value);
            }
        }

        [StorableProperty]
        public Account FiscalUnityExpenseAccount
        {
            get
            {
                return _fiscalUnityExpenseAccount;
            }
            set
            {
                SetPropertyField(ref _fiscalUnityExpenseAccount, value);
            }
        }

        /// <summary>
        /// Unlike the expense accounts, each income account falls back to the matching account of
        /// ArticleGroup when none is set here, and is null when neither is set or there is no
        /// group. The setter stores only the own field, so setting null brings the group fallback
        /// back.
        /// </summary>
        [StorableProperty]
        public Account NationalIncomeAccount
        {
            get
            {
                return _nationalIncomeAccount ?? ArticleGroup?.NationalIncomeAccount;
            }
            set
            {
                SetPropertyField(ref _nationalIncomeAccount, value);
            }
        }

        [StorableProperty]
        public Account InternationalIncomeAccount
        {
            get
            {
                return _internationalIncomeAccount ?? ArticleGroup?.InternationalIncomeAccount;
            }
            set
            {
                SetPropertyField(ref _internationalIncomeAccount, value);
            }
        }

        [StorableProperty]
        public Account FiscalUnityIncomeAccount
        {
            get
            {
                return _fiscalUnityIncomeAccount ?? ArticleGroup?.FiscalUnityIncomeAccount;
            }
            set
            {
                SetPropertyField(ref _fiscalUnityIncomeAccount, value);
            }
        }

        [StorableProperty]
        public Account EconomicUnionIncomeAccount
        {
            get
            {
                return _economicUnionIncomeAccount ?? ArticleGroup?.EconomicUnionIncomeAccount;
            }
            set
            {
                SetPropertyField(ref _economicUnionIncomeAccount, value);
            }
        }

        /// <summary>
        /// IsComponent and HasComponents are stored independently; nothing here keeps them
        /// consistent with each other.
        /// </summary>
        [StorableProperty]
        public bool IsComponent
        {
            get
            {
                return _isComponent;
            }
            set
            {
                SetPropertyField(ref _isComponent, value);
            }
        }

        [StorableProperty]
        public bool HasComponents
        {
            get
            {
                return _hasComponents;
            }
            set
            {
                SetPropertyField(ref _hasComponents, value);
            }
        }

        [StorableProperty]
        public bool IsRoom
        {
            get
            {
                return _isRoom;
            }
            set
            {
                SetPropertyField(ref _isRoom, value);
            }
        }

        [StorableProperty]
        public bool IsCase
        {
            get
            {
                return _isCase;
            }
            set
            {
                SetPropertyField(ref _isCase, value);
            }
        }

        [StorableProperty]
        public bool SinglePriceVisibility
        {
            get
            {
                return _singlePriceVisibility;
            }
            set
            {
                SetPropertyField(ref _singlePriceVisibility, value);
            }
        }

        [StorableProperty]
        public bool TotalNetVisibility
        {
            get
            {
                return _totalNetVisibility;
            }
            set
            {
                SetPropertyField(ref _totalNetVisibility, value);
            }
        }

        #endregion

        #region Special Properties

        /// <summary>
        /// Intermediate storage for removed articleinstances
        /// -- to clear all articleInstance-Pricelevels
        /// </summary>
        public List<ArticleInstance> RemovedArticleInstances { get; set; }

        /// <summary>
        /// Used to show the summed quantity of an articleinstance
        /// </summary>
        public decimal SelectedCount { get; set; }

        /// <summary>
        /// Property to show an empty Content if there is no Gross Price available
        /// used in the Price Column of Articlesummaries
        /// </summary>
        public string Price1GeneralGrossPriceColumn
        {
            // Returns display text, not a number, so the price column can show nothing where no
            // price may be shown; the numeric value is Price1GeneralPrice.
            get
            {
                // do not send the price out in case that the user have not the rights to do so
                string InsertNull = string.Empty;
                // The text stays empty unless the current user holds READ_SELLING_PRICES for
                // ARTICLE in the combined rights mask; when there is no current user at all, the
                // check is skipped and the price is formatted.
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                {
                    // A price already marked gross, or a zero price, is formatted unchanged with
                    // "N", which uses the current culture's default number of decimals. Otherwise
                    // the net price is passed with PricePresentation.Net and Tax to
                    // Supply.ConvertPriceNetGross and formatted with "N2".
                    if (IsGrossPrice || Price1GeneralPrice == decimal.Zero)
                    {
                        InsertNull = Price1GeneralPrice.ToString("N");
                    }
                    else
                    {
                        // Without a Tax the net price cannot go through the conversion, so the
                        // text stays empty even for a user allowed to see prices: a net 100 with
                        // no tax shows nothing, while a zero price still shows a formatted 0.
                        if (Tax != null)
                        {
                            InsertNull = Supply.ConvertPriceNetGross(Price1GeneralPrice, PricePresentation.Net, Tax).ToString("N2");
                        }
                    }
                }
                // Every branch that formats no price returns the empty string set at the start,
                // never null.
                return InsertNull;
            }
        }

        #endregion
    }
}
