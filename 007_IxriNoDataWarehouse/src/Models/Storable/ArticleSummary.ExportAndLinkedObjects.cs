/*
 * Extends the stored article record with computed display and export values, per-client overrides,
 * and price resolution. Most values are computed on each read from other members or from the
 * shared DataCollection.CurrentInstance, which provides reference indexes, translations,
 * configuration, special prices and the current user. Translated text goes through
 * TranslationController for the current UI language. The ClientOverride values are only meaningful
 * after SetClientOverrideData has run. Reading StatusSourceWarehouseOK can clear the
 * not-calculated flag that StatusSourceWarehouseNotOK depends on. GetPrice combines the Prices
 * list, the best matching special price and any client override price into one Price.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
#nullable enable
namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class ArticleSummary
    {
        /// <summary>
        /// Empty for stockless articles, so those rows show a blank cell instead of an incoming
        /// count; otherwise the textual form of CountComing.
        /// </summary>
        public string CountComingColumn
        {
            get
            {
                var result = string.Empty;
                if (ArticleType != ArticleType.Stockless)
                {
                    result = CountComing.ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Follows the same rule as CountComingColumn, but for BookedAmount: blank when stockless,
        /// otherwise the booked amount as text.
        /// </summary>
        public string CountBookedColumn
        {
            get
            {
                var result = string.Empty;
                if (ArticleType != ArticleType.Stockless)
                {
                    result = BookedAmount.ToString();
                }
                return result;
            }
        }
        public string StatusSourceWarehouseToolTip { get; set; }
        /// <summary>
        /// Set from outside, and cleared as a side effect when StatusSourceWarehouseOK finds the
        /// temporary warehouse in the availability map.
        /// </summary>
        public bool StatusSourceWarehouseNotCalculated
        {
            get
            {
                return _statusSourceWarehouseNotCalculated;
            }
            set
            {
                _statusSourceWarehouseNotCalculated = value;
            }
        }
        /// <summary>
        /// Returns false while the flag says not calculated and only then consults
        /// StatusSourceWarehouseOK. Because the flag is tested first, this getter never clears a
        /// true flag itself. For example, with the flag true the result is false whatever the stock
        /// is.
        /// </summary>
        public bool StatusSourceWarehouseNotOK
        {
            get
            {
                var result = false;
                if (!StatusSourceWarehouseNotCalculated)
                {
                    result = !StatusSourceWarehouseOK;
                }
                return result;
            }
        }

        /// <summary>
        /// True only when the availability map exists, TempWarehouseName is non-empty, the map
        /// holds that name and its value is above zero. With map {"A": 0} and name "A", the result
        /// is false but the flag is cleared, so StatusSourceWarehouseNotOK then reports true. With
        /// a name missing from the map, the result is false and the flag is left untouched.
        /// </summary>
        public bool StatusSourceWarehouseOK
        {
            get
            {
                var result = false;
                if (TemporaryWarehouseMinAvailabilities != null && !string.IsNullOrEmpty(TempWarehouseName))
                {
                    if (TemporaryWarehouseMinAvailabilities.ContainsKey(TempWarehouseName))
                    {
                        result = TemporaryWarehouseMinAvailabilities[TempWarehouseName] > 0;
                        StatusSourceWarehouseNotCalculated = false;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Alias of Name that gives callers a common name member.
        /// </summary>
        public string CommonName => Name;

        /// <summary>
        /// True when any one of the container, references or referenced-by tooltips applies. The
        /// last two each run an index query, so this can cost two lookups per read.
        /// </summary>
        public bool ShowToolTip
        {
            get
            {
                return ShowContainerToolTip || ShowReferencesToolTip || ShowReferencedByToolTip;
            }
        }

        public bool ShowContainerToolTip
        {
            get
            {
                return this?.ArticleVariation == ArticleVariation.Container;
            }
        }

        public bool ShowReferencesToolTip
        {
            get
            {
                // Builds the full reference list only to test for an element, so each read queries
                // the shared index.
                return ArticleReferences.Any();
            }
        }

        public bool ShowReferencedByToolTip
        {
            get
            {
                return ArticleReferencedBy.Any();
            }
        }
        /// <summary>
        /// Outgoing references: those whose source hashcode equals this article's Hashcode, taken
        /// from the shared reference index. A fresh list is built on every read, so adding to it
        /// does not change the index.
        /// </summary>
        public List<ArticleReference> ArticleReferences
        {
            get
            {
                return DataCollection.CurrentInstance.ArticleReferences.Index.GetIndexed(ar => ar.SourceArticleSummaryHashcode, Hashcode).ToList();
            }
        }
        /// <summary>
        /// Incoming references: those whose target hashcode equals this Hashcode, built the same
        /// way as ArticleReferences.
        /// </summary>
        public List<ArticleReference> ArticleReferencedBy
        {
            get
            {
                return DataCollection.CurrentInstance.ArticleReferences.Index.GetIndexed(ar => ar.TargetArticleSummaryHashcode, Hashcode).ToList();
            }
        }

        /// <summary>
        /// These ClientOverride values hold whatever was last written until SetClientOverrideData
        /// fills them for a specific client.
        /// </summary>
        public string ClientOverrideName { get; set; }
        public string ClientOverrideBarcode { get; set; }
        public string ClientOverrideInfo { get; set; }
        public string ClientOverrideInfo2 { get; set; }
        public string ClientOverrideInfo3 { get; set; }
        public decimal? ClientOverridePrice { get; set; }
        public decimal? ClientOverrideMaximumDiscount { get; set; }
        public bool ClientOverrideHide { get; set; }
        /// <summary>
        /// First copies the article's own values, then lays the override's values on top. Empty
        /// strings and null prices do not override, while Hide is always taken from the override.
        /// Example: override Name "" and Price1GeneralPrice 9.5 give ClientOverrideName = Name and
        /// ClientOverridePrice = 9.5. A null override leaves the article's own values in place.
        /// </summary>
        public void SetClientOverrideData(ArticleSummaryClientOverride overrideData, Client client)
        {
            ClientOverrideName = Name;
            ClientOverrideBarcode = Barcode;
            ClientOverrideInfo = Info;
            ClientOverrideInfo2 = Info2;
            ClientOverrideInfo3 = Info3;
            ClientOverridePrice = Price1GeneralPrice;
            ClientOverrideMaximumDiscount = MaximumDiscount;
            // Reset here so that a Hide from an earlier call does not carry over when the new
            // override is null.
            ClientOverrideHide = false;
            if (overrideData != null)
            {
                if(!string.IsNullOrEmpty(overrideData.Name))
                {
                    ClientOverrideName = overrideData.Name;
                }
                if (!string.IsNullOrEmpty(overrideData.Barcode))
                {
                    ClientOverrideBarcode = overrideData.Barcode;
                }
                if (!string.IsNullOrEmpty(overrideData.Info))
                {
                    ClientOverrideInfo = overrideData.Info;
                }
                if (!string.IsNullOrEmpty(overrideData.Info2))
                {
                    ClientOverrideInfo2 = overrideData.Info2;
                }
                if (!string.IsNullOrEmpty(overrideData.Info3))
                {
                    ClientOverrideInfo3 = overrideData.Info3;
                }
                if (overrideData.Price1GeneralPrice.HasValue)
                {
                    ClientOverridePrice = overrideData.Price1GeneralPrice;
                }
                if (overrideData.MaximumDiscount.HasValue)
                {
                    ClientOverrideMaximumDiscount = overrideData.MaximumDiscount;
                }
                ClientOverrideHide = overrideData.Hide;
            }
        }

        #region Implement IExportable
        /// <summary>
        /// Looked up through the shared translation table on every read, so it follows the active
        /// language.
        /// </summary>
        public string ExportName => DataCollection.CurrentInstance.GetTranslation("Article");

        /// <summary>
        /// Resolves an export key in three stages: named special keys first, then a reflection path
        /// lookup, then, if the value is still null, custom PropertyValues matched by property
        /// name, and finally translated values. Any exception is logged and rethrown unchanged.
        /// </summary>
        public object? GetProperty(string key)
        {
            object? result = null;
            try
            {
                // "Count" maps to CountColumn, not to a property named Count.
                if (key == "Count")
                {
                    result = CountColumn;
                }

                else if (key == "ShortNameWithFallback")
                {
                    // Both null and empty Shortname fall back to Name.
                    if (string.IsNullOrEmpty(Shortname))
                    {
                        result = Name;
                    }

                    else
                    {
                        result = Shortname;
                    }
                }
                else if(string.Compare(key, "DataWarehouseProdType") == 0)
                {
                    // Pre-set to "" so a missing type exports as an empty string. Because "" is
                    // not null, the PropertyValues fallback below is skipped for this key.
                    result = "";
                    if (this.DataWarehouseProdType != null)
                    {
                        result = this.DataWarehouseProdType.ExportValue;
                    }
                }
                else if (string.Compare(key, "DataWarehouseUm") == 0)
                {
                    // Pre-set to "" for the same reason as the production type: a missing unit
                    // exports as an empty string and skips the fallback.
                    result = "";
                    if (this.DataWarehouseUm != null)
                    {
                        result = this.DataWarehouseUm.ExportValue;
                    }
                }
                else
                {

                    // Any other key is resolved as a property path on this object. Keys that name
                    // no real property come back as null and reach the fallback below.
                    result = IxriNo.Core.Storing.Controller.Extensions.GetPropertyByPath(this, key);
                }

                // Runs only when the earlier stages produced null. An empty string found earlier
                // counts as a result and stops the fallback.
                if (result == null && PropertyValues != null)
                {
                    // Takes the first custom property value whose Property.Name equals the key
                    // exactly, and converts it to text using that property's type.
                    var pv = PropertyValues.FirstOrDefault(pv => pv.Property != null && pv.Property.Name == key);
                    if (pv != null)
                    {
                        result = PropertyValue.GetValueAsString(pv.Property.PropertyType, pv.Value);
                    }
                    else
                    {
                        // The substring test is case-sensitive. It is used only when no custom
                        // property matched, so a custom property with a matching name wins over a
                        // translation.
                        if (key.Contains("Translated") || key.Contains("Translation") || key.Contains("Language"))
                        {
                            result = TranslationController.GetTranslatedPropertyValue(Translations, key);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            return result;
        }

        /// <summary>
        /// Gets unique list property value
        /// default value is string.empty
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        public string Identification
        {
            get
            {
                return "ArticleSummary";
            }
        }

        public void Load()
        {

        }

        /// <summary>
        /// Exports the article type as its numeric code instead of its object form.
        /// </summary>
        public int ExportArticleType
        {
            get
            {
                return ArticleType.NumericValue;
            }
        }
        #endregion
        #region BulkPrices
        /// <summary>
        /// GetPrice uses this list with a null-forgiving operator, so it must be filled before any
        /// price is requested.
        /// </summary>
        public List<Price>? Prices { get; set; }
        /// <summary>
        /// Lists bulk prices in ascending BulkQuantity, one per line, with a leading and a trailing
        /// blank line. It returns an empty string when the list is null or empty.
        /// </summary>
        public string BulkPricesListString
        {
            get
            {
                if (BulkPrices != null && BulkPrices.Count > 0)
                {
                    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                    stringBuilder.AppendLine();
                    foreach (var bulkPrice in BulkPrices.OrderBy(b => b.BulkQuantity))
                    {
                        stringBuilder.AppendLine(bulkPrice.ToString());
                    }
                    stringBuilder.AppendLine();
                    return stringBuilder.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Assigning a non-null list appends the standard bulk price unless it is already there.
        /// This changes the caller's list too, and after assignment the list always has at least
        /// one entry. A null assignment stays null.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.ChildReferences, TableName = "bulkprices")]
        public List<BulkPrice> BulkPrices
        {
            get
            {
                return _bulkPrices;
            }
            set
            {
                _bulkPrices = value;
                if (_bulkPrices != null && !_bulkPrices.Contains(_standardBulkPrice))
                {
                    _bulkPrices.Add(_standardBulkPrice);
                }
            }
        }

        public List<BulkPrice> RemovedBulkPrices { get; set; }
        #endregion

        #region Supplies
        /// <summary>
        /// Picks the supply with the lowest Position among those that have no ValidUntil or whose
        /// ValidUntil is later than the local current time. Example: Position 1 expired yesterday
        /// and Position 2 open-ended gives Position 2. The result is null when every supply has
        /// expired.
        /// </summary>
        public Supply? DefaultSupply
        {
            get
            {
                if (Supplies == null || Supplies.Count == 0)
                {
                    return null;
                }
                else
                {
                    return Supplies.Where(s => s.ValidUntil == null || s.ValidUntil > DateTime.Now).OrderBy(s => s.Position).FirstOrDefault();
                }
            }
        }

        public List<Supply>? Supplies
        {
            get
            {
                return _supplies;
            }
            set
            {
                SetPropertyField(ref _supplies, value);
            }
        }
        public List<Supply>? RemovedSupplies { get; set; }
        #endregion

        #region ArticleText
        /// <summary>
        /// The getter returns null when no translation exists for the current UI language. The
        /// setter creates that language's entry if needed, so assigning adds a translation.
        /// </summary>
        public string? NameTranslated
        {
            get
            {
                var text = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return text?.Name;
            }
            set
            {
                var text = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                text.Name = value;
            }
        }

        /// <summary>
        /// Names longer than 30 characters are cut to 30 and given "..", so a 45-character name
        /// becomes 32 characters. A name of exactly 30 characters is returned unchanged.
        /// </summary>
        public string? NameCutted
        {
            get
            {
                int maxLength = 30;

                var result = Name;
                if (result != null && result.Length > maxLength)
                {
                    result = result.Substring(0, maxLength);
                    result += "..";
                }
                return result;
            }
        }

        public string? FormattedNameTranslated
        {
            get
            {
                var text = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return text?.FormattedName;
            }
            set
            {
                var text = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                text.FormattedName = value;
            }
        }
        #endregion
        #region ArticleGroup
        [StorableProperty]
        public ArticleGroup? ArticleGroup
        {
            get
            {
                return _articleGroup;
            }
            set
            {
                SetPropertyField(ref _articleGroup, value);
            }
        }

        /// <summary>
        /// Splits the stored comma-separated hashcodes, and a null string gives null. An empty
        /// string yields a list with a single empty entry, since splitting "" returns one element.
        /// The setter joins with commas and stores "" for null.
        /// </summary>
        public List<string>? WebShopGroupHashcodeList
        {
            get
            {
                var hashcodeList = WebShopGroupHashcodes;
                if (hashcodeList == null)
                {
                    return null;
                }

                var hashcodeArray = hashcodeList.Split(',');
                if (hashcodeArray == null)
                {
                    return null;
                }

                return hashcodeArray.ToList();
            }

            set
            {
                WebShopGroupHashcodes = string.Join(",", value ?? new List<string>());
            }
        }
        #endregion
        #region Trade
        [StorableProperty]
        public Trade? Trade
        {
            get
            {
                return _trade;
            }
            set
            {
                SetPropertyField(ref _trade, value);
            }
        }
        #endregion
        #region Release Group
        [StorableProperty]
        public ReleaseGroup? ReleaseGroup
        {
            get
            {
                return _releaseGroup;
            }
            set
            {
                SetPropertyField(ref _releaseGroup, value);
            }
        }
        #endregion

        #region Custom Import properties
        /// <summary>
        /// Reads the group's backing field directly and returns -1 when the article has no group,
        /// so exports can tell a missing group apart from a real type code.
        /// </summary>
        public int ExportArticleGroupArticleType
        {
            get
            {
                if (_articleGroup != null)
                {
                    return _articleGroup.ArticleType.NumericValue;
                }
                return -1;
            }
        }
        #endregion
        /// <summary>
        /// Both volumes are computed on each read by UnitFormat, from the article's dimensions here
        /// and from the case dimensions below.
        /// </summary>
        public decimal Volume
        {
            get
            {
                return UnitFormat.CalculateVolume(Height, Width, Length);
            }
        }
        public decimal CaseVolume
        {
            get
            {
                return UnitFormat.CalculateVolume(CaseHeight, CaseWidth, CaseLength);
            }
        }
        /// <summary>
        /// Uses Name when WebShopName is null or whitespace, and trims the chosen value. If both
        /// are unset, the result can be null or empty.
        /// </summary>
        public string WebShopNameShopInjectionValue
        {
            get
            {
                string result = "";
                if (string.IsNullOrWhiteSpace(WebShopName))
                {
                    result = Name;
                }
                else
                {
                    result = WebShopName;
                }
                if (!string.IsNullOrEmpty(result))
                {
                    result = result.Trim();
                }
                return result;
            }
        }

        /// <summary>
        /// generic Tax Name
        /// </summary>
        public string TaxName
        {
            // Reads the same backing field as Tax and returns an empty string when no tax is
            // assigned.
            get
            {
                if (_tax != null)
                {
                    return _tax.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// generic Tax Value
        /// </summary>
        public decimal TaxValue
        {
            // Returns zero when no tax is assigned, so callers cannot tell a zero rate from a
            // missing tax.
            get
            {
                if (_tax != null)
                {
                    return _tax.Value;
                }
                return 0.0M;
            }
        }
        #region Tax
        [StorableProperty]
        public Tax? Tax
        {
            get
            {
                return _tax;
            }
            set
            {
                SetPropertyField(ref _tax, value);
            }
        }
        #endregion
        #region UN Number
        /// <summary>
        /// Only the hashcode is kept. Every read looks the object up again in the shared
        /// collection, and assigning null clears the hashcode.
        /// </summary>
        public UNNumber? UNNumber
        {
            get
            {
                return DataCollection.CurrentInstance.GetUNNumber(UNNumberHashcode);
            }
            set
            {
                UNNumberHashcode = value?.Hashcode;
            }
        }
        #endregion

        #region ArticleText
        /// <summary>
        /// Each translated text property below follows NameTranslated: reading finds the current UI
        /// language entry or returns null, and writing creates that entry if missing.
        /// </summary>
        public string? InfoTranslated
        {
            get
            {
                var text = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return text?.Info;
            }
            set
            {
                var text = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                text.Info = value;
            }
        }
        public string? FormattedInfoTranslated
        {
            get
            {
                var text = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return text?.FormattedInfo;
            }
            set
            {
                var text = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                text.FormattedInfo = value;
            }
        }

        public string? Info2Translated
        {
            get
            {
                var text = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return text?.Info2;
            }
            set
            {
                var text = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                text.Info2 = value;
            }
        }

        public string? FormattedInfo2Translated
        {
            get
            {
                var text = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return text?.FormattedInfo2;
            }
            set
            {
                var text = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                text.FormattedInfo2 = value;
            }
        }
        public string? Info3Translated
        {
            get
            {
                var text = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return text?.Info3;
            }
            set
            {
                var text = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                text.Info3 = value;
            }
        }
        public string? FormattedInfo3Translated
        {
            get
            {
                var text = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return text?.FormattedInfo3;
            }
            set
            {
                var text = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                text.FormattedInfo3 = value;
            }
        }
        #endregion
        /// <summary>
        /// All four conditions must hold. A mass or unmanaged article without serials, without
        /// enforced whole amounts and not a container allows fractional quantities. Any container
        /// returns false.
        /// </summary>
        public bool CanUseDecimalQuantities()
        {
            return (ManagementType.In(ArticleManagementType.MassArticle, ArticleManagementType.NoManagement))
                && UseSerials == false
                && EnforceIntegerAmounts == false
                && ArticleVariation != ArticleVariation.Container;
        }
        public string? ShortnameTranslated
        {
            get
            {
                var text = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return text?.Shortname;
            }
            set
            {
                var text = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                text.Shortname = value;
            }
        }
        #region CostCenter
        /// <summary>
        /// When no own cost center is set, the article group's is used. Setting null therefore
        /// restores inheritance from the group instead of meaning none.
        /// </summary>
        [StorableProperty]
        public CostCenter? CostCenter
        {
            get
            {
                return _costCenter ?? ArticleGroup?.CostCenter;
            }
            set
            {
                SetPropertyField(ref _costCenter, value);
            }
        }
        #endregion
        #region CounterCostCenter
        [StorableProperty]
        public CostCenter? CounterCostCenter
        {
            get
            {
                // Same inheritance as CostCenter: the own counter cost center, otherwise the
                // group's.
                return _counterCostCenter ?? ArticleGroup?.CounterCostCenter;
            }
            set
            {
                SetPropertyField(ref _counterCostCenter, value);
            }

        }
        #endregion
        /// <summary>
        /// The purchasing-price right is checked on each read against the current user's combined
        /// rights. Users without it get null instead of the value. The insurance column below uses
        /// the same right.
        /// </summary>
        public decimal? AverageReplacementPriceColumn
        {
            get
            {
                if (UserRightsController.ProoveUserRight(_configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    return AverageReplacementPrice;
                }
                return null;
            }
        }
        public decimal? AverageInsuranceValueColumn
        {
            get
            {
                if (UserRightsController.ProoveUserRight(_configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_PURCHASING_PRICES"))
                {
                    return AverageInsuranceValue;
                }
                return null;
            }
        }
        /// <summary>
        /// The setter keeps ArticleBarcodeGenericNumberHashcode in step with the object. An object
        /// without a hashcode clears the stored hashcode, just like null does.
        /// </summary>
        public GenericNumber? ArticleBarcodeGenericNumber
        {
            get
            {
                return _articleBarcodeGenericNumber;
            }
            set
            {
                _articleBarcodeGenericNumber = value;
                if (_articleBarcodeGenericNumber != null && !string.IsNullOrEmpty(_articleBarcodeGenericNumber.Hashcode))
                {
                    ArticleBarcodeGenericNumberHashcode = _articleBarcodeGenericNumber.Hashcode;
                }
                else
                {
                    ArticleBarcodeGenericNumberHashcode = null;
                }       
            }
        }
        /// <summary>
        /// This function shows if negative numbers are possible
        /// </summary>
        /// <returns></returns>
        public bool CanUseNegativeQuantities()
        {
            // Both a positive-amount rule and serial tracking block negative quantities.
            return this.EnforcePositiveAmounts == false && UseSerials == false;
        }
        /// <summary>
        /// Referenced storageplaces with assigned user rights that need to be saved with associated articlesummary
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.ChildReferences, ColumnOverrideName = "ArticleHashcode", ChildColumnOverrideName = "ArticleHashcode", TableName = "warehousestorageplacearticles")]
        public List<WarehouseStoragePlaceArticle> WarehouseStoragePlaces
        {
            get
            {
                if(ManagementType == ArticleManagementType.NoManagement)
                {
                    return new List<WarehouseStoragePlaceArticle>()
                    {
                        new WarehouseStoragePlaceArticle()
                        {
                            Hashcode = null,
                            ArticleSummary = this, 
                            Amount = int.MaxValue, 
                            WarehouseStoragePlace = new WarehouseStoragePlace() 
                            {
                                StoragePlace = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Stockless")
                            } 
                        }
                    };
                }
                return _warehouseStoragePlaces;
            }
            set
            {
                _warehouseStoragePlaces = value;
            }
        }

        /// <summary>
        /// ARTICLESUMMARY.DEFAULT_WAREHOUSE_STORAGE_PLACE_HASHCODE
        /// </summary>
        [StorableProperty]
        public WarehouseStoragePlace? DefaultWarehouseStoragePlace
        {
            get
            {
                return _defaultWarehouseStoragePlace;
            }
            set
            {
                SetPropertyField(ref _defaultWarehouseStoragePlace, value);
            }
        }

        public string? DefaultWarehouseStoragePlaceColumn
        {
            get
            {
                // Empty string when no default place is set, otherwise the place's StoragePlace
                // text. The two columns below follow the same rule.
                var result = string.Empty;
                if (DefaultWarehouseStoragePlace != null)
                {
                    result = DefaultWarehouseStoragePlace.StoragePlace;
                }
                return result;
            }
        }
        public string? DefaultWarehousePlusStoragePlaceColumn
        {
            get
            {
                var result = string.Empty;
                if (DefaultWarehouseStoragePlace != null)
                {
                    result = DefaultWarehouseStoragePlace.WarehouseStoragePlaceString;
                }
                return result;
            }
        }

        public string? DefaultWarehouseColumn
        {
            get
            {
                var result = string.Empty;
                if (DefaultWarehouseStoragePlace != null)
                {
                    // Uses the textual form of the place's Warehouse.
                    result = DefaultWarehouseStoragePlace.Warehouse.ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// ARTICLESUMMARY.IS_EXTERNAL
        /// </summary>
        [StorableProperty]
        public bool IsExternal
        {
            get
            {
                return _isExternal;
            }
            set
            {
                SetPropertyField(ref _isExternal, value);
            }
        }
        [StorableProperty(ColumnOverrideName = "ArticleVariation")]
        public ArticleVariation ArticleVariation
        {
            get
            {
                return _articleVariation;
            }
            set
            {
                SetPropertyField(ref _articleVariation, value);
            }
        }

        /// <summary>
        /// The amount comes from one of three sources. Non-containers with storage places that are
        /// loaded or non-empty use the filtered total over those places. Non-offset containers are
        /// computed for the current moment. Everything else falls back to AmountPrecalculated.
        /// Unmanaged articles always take the first path, because their synthetic place list has
        /// one entry.
        /// </summary>
        public decimal Amount
        {
            get
            {
                decimal result = 0;
                if (WarehouseStoragePlaces != null
                    && (WareHouseStoragePlacesLoaded == true || WarehouseStoragePlaces.Count > 0)
                    && ArticleVariation != ArticleVariation.Container)
                {
                    result = WarehouseStoragePlaceArticle.GetTotalAmount(WarehouseStoragePlaces, CountKeyDateStart, CountKeyDateEnd, CountFilterWarehouse, CountFilterWarehouseStoragePlace);
                }

                else if (ArticleVariation == ArticleVariation.Container && IsOffsetContainer == false)
                {
                    result = ArticleController.CalculateTotalContainerAmount(this, DateTime.Now, DateTime.Now);
                }

                else
                {
                    result = AmountPrecalculated;
                }

                // Stockless articles report int.MaxValue no matter which branch ran.
                if (ArticleType == ArticleType.Stockless)
                {
                    result = int.MaxValue;
                }

                // Caps every result at int.MaxValue, so the value fits an int when callers convert
                // it.
                if (result > int.MaxValue)
                {
                    result = int.MaxValue;
                }
                return result;
            }
            set
            {
                // The setter only writes AmountPrecalculated. Reading back returns the stored
                // value only when neither the storage place path nor the container path applies.
                AmountPrecalculated = value;
            }
        }
        /// <summary>
        /// Setting a non-null number with no existing object creates one for this article and the
        /// current user. Setting null with no object does nothing, and with an object it stores
        /// null.
        /// </summary>
        public int? SortingNumber
        {
            get
            {
                return SortingNumberObject?.SortingNumber;
            }
            set
            {
                if (value != null && SortingNumberObject == null)
                {
                    SortingNumberObject = new ArticleUserSortingNumber();
                    SortingNumberObject.ArticleHashcode = this.Hashcode;
                    SortingNumberObject.PersonUserHashcode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
                }

                if (SortingNumberObject != null)
                {
                    SortingNumberObject.SortingNumber = value;
                }
            }
        }
        public decimal SoldQuantity { get; set; }

        [StorableProperty]
        public decimal AmountPrecalculated
        {
            get
            {
                return _amountPrecalculated;
            }
            set
            {
                SetPropertyField(ref _amountPrecalculated, value);
            }
        }

        /// <summary>
        /// Resolves the effective unit price in three steps: a tiered base price from Prices, then
        /// a special price if it is forced or not above the base, then a client override if that is
        /// allowed. Example: tiers 1 at 10 and 10 at 9 with quantity 12 give a base of 9. A
        /// non-forced special at 8 wins over that base, and a client override of 7 then wins over
        /// the special.
        /// </summary>
        public virtual Price GetPrice(DateTime? dateTime, CalculationBase calculationBase, PriceGroup priceGroup, Person person, Client? client, decimal quantity = 1
            )
        {
            // Quantities below one are treated as one, so 0.5 is priced at the first tier.
            if(quantity < 1)
            {
                quantity = 1;
            }
            Price? specialPrice = null;
            #region New Special Price
            var bestSpecialPriceMatchArticleSummary = ArticleSummaryController.GetBestMatchingSpecialPrice(
                this, 
                dateTime,
                calculationBase, 
                person, 
                client, 
                DataCollection.CurrentInstance.SpecialPrices.ToList() 
                );
            #endregion
            // Among prices with a matching base and group, takes the one with the largest
            // BulkQuantity not above the quantity. When no tier matches, a default Price is used.
            var tempPrice = Prices!.Where(p => p.CalculationBase == calculationBase && p.PriceGroup == priceGroup && p.BulkQuantity <= quantity).OrderBy(p => p.BulkQuantity).LastOrDefault();
            if(tempPrice == null)
            {
                tempPrice = new Price(DataCollection.CurrentInstance.Configuration);
            }
            // A special price above the base is dropped unless forced, so customers get the lower
            // price.
            if (bestSpecialPriceMatchArticleSummary != null && tempPrice.Value < bestSpecialPriceMatchArticleSummary.Price && !bestSpecialPriceMatchArticleSummary.ForcePrice)
            {
                bestSpecialPriceMatchArticleSummary = null;
            }
            if(bestSpecialPriceMatchArticleSummary != null)
            {
                if (bestSpecialPriceMatchArticleSummary.ForcePrice || tempPrice.Value >= bestSpecialPriceMatchArticleSummary.Price)
                {
                    specialPrice = new Price(DataCollection.CurrentInstance.Configuration);
                    specialPrice.CalculationBase = calculationBase;
                    specialPrice.PriceGroup = priceGroup;
                    specialPrice.IsDiscountable = bestSpecialPriceMatchArticleSummary.IsDiscountable;
                    specialPrice.Skonto = bestSpecialPriceMatchArticleSummary.Skonto;
                    // With UseStandardPrice set, the base value is kept but the special's
                    // discount, skonto and discountability apply.
                    if (bestSpecialPriceMatchArticleSummary.UseStandardPrice)
                    {
                        specialPrice.Value = tempPrice.Value;
                    }
                    else
                    {
                        specialPrice.Value = bestSpecialPriceMatchArticleSummary.Price;
                    }

                    specialPrice.Discount = bestSpecialPriceMatchArticleSummary.Discount;
                    // The special price carries the special's ArticleSummary, while a client
                    // override price below points to this article.
                    specialPrice.ArticleSummary = bestSpecialPriceMatchArticleSummary.ArticleSummary;
                }
            }

            var result = specialPrice != null ? specialPrice : tempPrice;


            if (client != null)
            {
                // A forced special price blocks any client override.
                if (bestSpecialPriceMatchArticleSummary == null || bestSpecialPriceMatchArticleSummary.ForcePrice == false)
                {
                    // Uses the first override for this client that has a price.
                    var overrideData = DataCollection.CurrentInstance.GetArticleSummaryClientOverrides(client, Hashcode).FirstOrDefault(co => co.Price1GeneralPrice.HasValue);
                    if (overrideData != null)
                    {
                        // The override replaces the result when there is no special, when it is
                        // cheaper than the current result, or when the special only keeps the
                        // standard price. Example: a special at 8 and an override at 8.5 keep 8.
                        if (bestSpecialPriceMatchArticleSummary == null || overrideData.Price1GeneralPrice < result.Value || bestSpecialPriceMatchArticleSummary.UseStandardPrice)
                        {
                            result = new Price(DataCollection.CurrentInstance.Configuration);
                            result.CalculationBase = calculationBase;
                            result.PriceGroup = priceGroup;
                            result.Value = overrideData.Price1GeneralPrice.Value;
                            // The discount terms come from the special when it uses the standard
                            // price, otherwise from the base tier price.
                            if (bestSpecialPriceMatchArticleSummary != null && bestSpecialPriceMatchArticleSummary.UseStandardPrice)
                            {
                                result.IsDiscountable = bestSpecialPriceMatchArticleSummary.IsDiscountable;
                                result.Skonto = bestSpecialPriceMatchArticleSummary.Skonto;
                                result.Discount = bestSpecialPriceMatchArticleSummary.Discount;
                            }
                            else
                            {
                                result.IsDiscountable = tempPrice.IsDiscountable;
                                result.Skonto = tempPrice.Skonto;
                                result.Discount = tempPrice.Discount;
                            }

                            result.ArticleSummary = this;
                        }
                    }
                }
            }                
            return result;
        }

        public List<ContainerArticleChild>? ContainerArticleChildren { get; set; }

        /// <summary>
        /// False both when the list is null and when it is empty.
        /// </summary>
        public bool HasContainerArticleChildren
        {
            get
            {
                return ContainerArticleChildren?.Count > 0 ? true : false;
            }
        }

        /// <summary>
        /// Children without a ChildSummary are left out, so the tooltip only lists resolvable
        /// children.
        /// </summary>
        public List<ContainerArticleChild> ContainerArticleChildrenForTooltip
        {
            get
            {
                // A missing ContainerArticleChildren list yields an empty list here.
                return ContainerArticleChildren?.Where(c => c.ChildSummary != null).ToList() ?? new List<ContainerArticleChild>();
            }
        } 

        public List<ContainerArticleChild>? RemovedContainerArticleChildren { get; set; }


    }
}
