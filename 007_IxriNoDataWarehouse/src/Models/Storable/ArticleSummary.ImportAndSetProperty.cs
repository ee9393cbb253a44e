/*
 * Maps imported values onto an ArticleSummary and describes which of its properties can be
 * exported. Static predicates decide whether a stored article matches one import value, by
 * hashcode, article type, manufacturer or barcode. SetProperty then writes each incoming key/value
 * pair into the matching property. Along the way it turns blank numeric keys into 0, derives a
 * management type from the article type, and wraps the Name and Info texts into RTF copies. Keys
 * without their own branch go to SetValueByReflection, which writes a public writable property of
 * the same name. For export, the configured exportable properties are joined with one generated
 * string property per translatable ArticleSummaryText property and language.
 */
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Controller.Rtf;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// An article summary is a summarized article containing all the most important information for various purposes.
    /// Every change to an article operates first in the summarize table and can be transfered to the derived articles from the parent. An article summary cant be converted into a non summarized article!
    /// </summary>
    public partial class ArticleSummary : StorableBase, IImportable, IExportable, ISuggestion, IPropertyValueHolder, IPopupStorable, IStoringEventListener, IComparable
    {
        #region Export/Import
        #region Export

        /// <summary>
        /// Gibt die einzelnen Properties an, die fuer den serialen Import vorgegeben werden.
        /// Serial: es handelt sich immer um den gleichen Datensatz mit den gleichen Properties
        /// Gefaehrlich: es duerfen keine Namen mit den falschen Hashcodes an die Properties gehaengt werden. Deshalb bei der Anzeige der Properties
        /// den Ueberschriften immer die ID mit anhaengen
        /// </summary>
        public static List<ImportableProperty> ImportablePropertiesForSerialImport
        {
            // Each read builds a new list, stores it in _importablePropertiesForSerialImport and
            // returns it. Callers therefore get a fresh one-entry list whose SerialNumber heading
            // is translated in the language active at that moment. A list obtained earlier is no
            // longer the one held in the field after a later read.
            get
            {
                _importablePropertiesForSerialImport = new List<ImportableProperty>();
                _importablePropertiesForSerialImport.Add(new ImportableProperty() { Property = "SerialNumber", Name = Configuration.Instance.TranslationCollection.GetTranslation("GridSerialNumber"), ConversionType = ImportConversionType.String});
                return _importablePropertiesForSerialImport;
            }
        }

        /// <summary>
        /// Beim Import z.B. auf den Typ prüfen
        /// </summary>
        /// <param name="importable"></param>
        /// <param name="importValue"></param>
        /// <returns></returns>
        public static bool ImportHashcodePredicate(IImportable importable, string importValue)
        {
            // Returns false for anything that is not an ArticleSummary. Otherwise Hashcode must
            // equal importValue with case-sensitive ordinal string equality, so "ab12" does not
            // match "AB12".
            bool isValid = false;

            ArticleSummary dbItem = importable as ArticleSummary;
            if (dbItem != null)
            {
                isValid = dbItem.Hashcode == importValue;
            }

            return isValid;
        }
        public static bool ImportArticleTypePredicate(IImportable importable, string importValue)
        {
            bool isValid = false;

            ArticleSummary dbItem = importable as ArticleSummary;
            // The first type from GetTypes(false) whose numeric value, display name or value text
            // equals importValue wins; for example, the import value "2" picks the type whose
            // NumericValue is 2. Only the numeric comparison sees the lowered text, while
            // DisplayName and Value must match exactly. importValue must not be null, because
            // ToLower is called on it. An unknown value leaves valueArticleType null, and the
            // result is false.
            ArticleType valueArticleType = ArticleType.GetTypes(false).Where(at => at.NumericValue.ToString() == importValue.ToLower() || at.DisplayName == importValue || at.Value == importValue).FirstOrDefault();
            if (dbItem != null && valueArticleType != null)
            {
                // Matches when the stored article type equals the looked-up one under the ==
                // operator of ArticleType.
                isValid = dbItem.ArticleType == valueArticleType;
            }

            return isValid;
        }
        public static bool ImportManufacturerPredicate(IImportable importable, string importValue)
        {
            bool isValid = false;

            ArticleSummary dbItem = importable as ArticleSummary;
            // A null or empty import value never matches, even against an article whose
            // Manufacturer is also empty.
            if (dbItem != null && !string.IsNullOrEmpty(importValue))
            {
                // Case is ignored under the invariant culture, so "abc" and "ABC" count as the
                // same manufacturer.
                isValid = string.Equals(dbItem.Manufacturer, importValue, StringComparison.InvariantCultureIgnoreCase);
            }

            return isValid;
        }
        public static bool ImportBarcodePredicate(IImportable importable, string importValue)
        {
            bool isValid = false;

            ArticleSummary dbItem = importable as ArticleSummary;
            // As with the manufacturer check, an empty or null value never matches.
            if (dbItem != null && !string.IsNullOrEmpty(importValue))
            {
                // Unlike the manufacturer check, the barcode must match exactly, including case.
                isValid = dbItem.Barcode == importValue;
            }

            return isValid;
        }

        /// <summary>
        /// Absetzen der Exportdaten durch Sequenz nach Key der Property. Muss noch nicht die Uebersetzung der Properties haben, da es universell sein soll und bereits wegen den PropertyNamen mit Nachgestellten Hashcodes im Key uebergeben wird.
        /// </summary>
        public void SetProperty(string key, object value)
        {
            // Keys are compared with String.Compare and ignoreCase, so "width" and "WIDTH" reach
            // the same branch. The branches form one if/else chain, so only the first matching key
            // is applied.
            try
            {
                // For the numeric keys listed below, null or empty text is turned into the integer
                // 0 before dispatch, so the Parse and Convert calls further down get 0 rather than
                // null or empty text. Listed keys that have no branch of their own, such as
                // Mileage, PurchasingPrice, Price0GeneralPrice or Price0DynamicPrice, reach the
                // reflection fallback carrying this 0.
                if (value == null || (value is string && ((string)value) == String.Empty))
                {
                    if (String.Compare(key, "Width", true) == 0
                        || String.Compare(key, "Height", true) == 0
                        || String.Compare(key, "Length", true) == 0
                        || String.Compare(key, "Weight", true) == 0
                        || String.Compare(key, "CaseWidth", true) == 0
                        || String.Compare(key, "CaseHeight", true) == 0
                        || String.Compare(key, "CaseLength", true) == 0
                        || String.Compare(key, "CaseWeight", true) == 0
                        || String.Compare(key, "Mileage", true) == 0
                        || String.Compare(key, "TargetResidualValue", true) == 0
                        || String.Compare(key, "InsuranceValue", true) == 0
                        || String.Compare(key, "PurchasingPrice", true) == 0
                        || String.Compare(key, "CurrencyExchangeFactor", true) == 0
                        || String.Compare(key, "PurchasingPriceNormalized", true) == 0
                        || String.Compare(key, "Price0GeneralPrice", true) == 0
                        || String.Compare(key, "Price1GeneralPrice", true) == 0
                        || String.Compare(key, "Price2GeneralPrice", true) == 0
                        || String.Compare(key, "Price3GeneralPrice", true) == 0
                        || String.Compare(key, "Price4GeneralPrice", true) == 0
                        || String.Compare(key, "Price5GeneralPrice", true) == 0
                        || String.Compare(key, "Price0DynamicPrice", true) == 0
                        || String.Compare(key, "Price1DynamicPrice", true) == 0
                        || String.Compare(key, "Price2DynamicPrice", true) == 0
                        || String.Compare(key, "Price3DynamicPrice", true) == 0
                        || String.Compare(key, "Price4DynamicPrice", true) == 0
                        || String.Compare(key, "Price5DynamicPrice", true) == 0)
                    {
                        // value becomes a boxed int 0. Convert.ToDecimal turns it into 0m, and
                        // decimal.Parse reads it back from the text "0".
                        value = 0;
                    }
                }
                if (string.Compare(key, "ArticleType", true) == 0)
                {
                    // The value must already be an ArticleType object or null; a raw string or
                    // number from the import would throw InvalidCastException here.
                    this.ArticleType = (ArticleType)value;

                    // Set default management type
                    if (!ArticleController.CheckIfArticleManagementTypeIsValid(_dataCollection, this.ArticleType, this.ManagementType))
                    {
                        // A default is picked only when the current ManagementType is not valid
                        // for the new type. CONSUMABLE and SELLING give MassArticle, STOCKLESS
                        // gives NoManagement, and every other type, including a null type, gives
                        // Instance. As a result, a ManagementType key imported after ArticleType
                        // overrides this default, while one imported before it survives only if it
                        // is still valid.
                        if (this.ArticleType != null && (this.ArticleType.Value == "CONSUMABLE" || this.ArticleType.Value == "SELLING"))
                            this.ManagementType = ArticleManagementType.MassArticle;
                        else if (this.ArticleType != null && this.ArticleType.Value == "STOCKLESS")
                            this.ManagementType = ArticleManagementType.NoManagement;
                        else
                            this.ManagementType = ArticleManagementType.Instance;
                    }
                }
                else if (string.Compare(key, "ArticleVariation", true) == 0)
                {
                    this.ArticleVariation = (ArticleVariation)value;
                }
                else if (string.Compare(key, "Name", true) == 0)
                {
                    this.Name = Convert.ToString(value);
                    // The RTF copy is built with Convert.ToString, as Name is. So a null value
                    // leaves Name empty and gives an RTF block around an empty string.
                    this.FormattedName = IxriNo.DataWarehouse.Controller.Rtf.Export.RtfController.RtfBlockStart + " " + ExportFileController.GetRtfUnicodeEscapedString(Convert.ToString(value), true) + " " + RtfController.RtfBlockEnd;
                }
                else if (string.Compare(key, "Shortname", true) == 0)
                {
                    this.Shortname = Convert.ToString(value);
                }
                else if (string.Compare(key, "ArticleGroup", true) == 0)
                {
                    // As with Tax, the accounts and CountryOfOrigin, the value is cast directly.
                    // Null is stored as null, and an object of another type throws
                    // InvalidCastException.
                    this.ArticleGroup = (ArticleGroup)value;
                }
                else if (string.Compare(key, "Barcode", true) == 0)
                {
                    this.Barcode = Convert.ToString(value);
                }
                else if (string.Compare(key, "Width", true) == 0)
                {
                    // Convert.ToDecimal accepts a boxed number of any numeric type as well as
                    // numeric text parsed in the current culture. For example, the string "12.5"
                    // gives 12.5m where the culture writes a dot as the decimal separator.
                    this.Width = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "Height", true) == 0)
                {
                    this.Height = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "Length", true) == 0)
                {
                    this.Length = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "Weight", true) == 0)
                {
                    this.Weight = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "CaseWidth", true) == 0)
                {
                    this.CaseWidth = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "CaseLength", true) == 0)
                {
                    this.CaseLength = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "CaseHeight", true) == 0)
                {
                    this.CaseHeight = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "CaseWeight", true) == 0)
                {
                    this.CaseWeight = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "Addition", true) == 0)
                {
                    // The addition texts use Convert.ToString, so null becomes an empty string and
                    // a number becomes its text.
                    this.Addition = Convert.ToString(value);
                }
                else if (string.Compare(key, "Addition2", true) == 0)
                {
                    this.Addition2 = Convert.ToString(value);
                }
                else if (string.Compare(key, "Addition3", true) == 0)
                {
                    this.Addition3 = Convert.ToString(value);
                }
                else if (string.Compare(key, "AmountFormula", true) == 0)
                {
                    this.AmountFormula = Convert.ToString(value);
                }
                else if (string.Compare(key, "Details", true) == 0)
                {
                    this.Details = Convert.ToString(value);
                }
                else if (string.Compare(key, "AveragePurchasingPriceNormalized", true) == 0)
                {
                    // This key is not in the zero list. Null still yields 0 through
                    // Convert.ToDecimal, but empty text throws FormatException.
                    this.AveragePurchasingPriceNormalized = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "SortingNumber", true) == 0)
                {
                    // The value is round-tripped through its text, so both the int 7 and the
                    // string "7" give 7. Null throws here, and text such as "7.0" fails to parse.
                    this.SortingNumber = int.Parse(value.ToString());
                }
                else if (string.Compare(key, "Tax", true) == 0)
                {
                    this.Tax = (Tax)value;
                }
                else if (string.Compare(key, "NationalIncomeAccount", true) == 0)
                {
                    this.NationalIncomeAccount = (Account)value;
                }
                else if (string.Compare(key, "InternationalIncomeAccount", true) == 0)
                {
                    this.InternationalIncomeAccount = (Account)value;
                }
                else if (string.Compare(key, "EconomicUnionIncomeAccount", true) == 0)
                {
                    this.EconomicUnionIncomeAccount = (Account)value;
                }
                else if (string.Compare(key, "FiscalUnityIncomeAccount", true) == 0)
                {
                    this.FiscalUnityIncomeAccount = (Account)value;
                }
                else if (string.Compare(key, "NationalExpenseAccount", true) == 0)
                {
                    this.NationalExpenseAccount = (Account)value;
                }
                else if (string.Compare(key, "InternationalExpenseAccount", true) == 0)
                {
                    this.InternationalExpenseAccount = (Account)value;
                }
                else if (string.Compare(key, "EconomicUnionExpenseAccount", true) == 0)
                {
                    this.EconomicUnionExpenseAccount = (Account)value;
                }
                else if (string.Compare(key, "FiscalUnityExpenseAccount", true) == 0)
                {
                    this.FiscalUnityExpenseAccount = (Account)value;
                }

                #region Prices
                else if (string.Compare(key, "Price1GeneralPrice", true) == 0)
                {
                    // Price1 to Price5 are read from their text with decimal.Parse in the current
                    // culture; for example, the decimal 19.99 becomes "19.99" and back in a
                    // culture that writes a dot. Null or empty values never reach these branches,
                    // because of the normalization at the top.
                    this.Price1GeneralPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "Price2GeneralPrice", true) == 0)
                {
                    this.Price2GeneralPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "Price3GeneralPrice", true) == 0)
                {
                    this.Price3GeneralPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "Price4GeneralPrice", true) == 0)
                {
                    this.Price4GeneralPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "Price5GeneralPrice", true) == 0)
                {
                    this.Price5GeneralPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "Price1DynamicPrice", true) == 0)
                {
                    this.Price1DynamicPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "Price2DynamicPrice", true) == 0)
                {
                    this.Price2DynamicPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "Price3DynamicPrice", true) == 0)
                {
                    this.Price3DynamicPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "Price4DynamicPrice", true) == 0)
                {
                    this.Price4DynamicPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "Price5DynamicPrice", true) == 0)
                {
                    this.Price5DynamicPrice = decimal.Parse(value.ToString());
                }
                #endregion

                #region Info
                else if (string.Compare(key, "Info", true) == 0)
                {
                    // The Info keys require a string: the cast fails on other types, and
                    // value.ToString() throws on null, since these keys are not in the zero list.
                    // The plain text passes through ConvertLines, while the RTF copy is built from
                    // the unconverted value.
                    this.Info = ExportFileController.ConvertLines((string)value);
                    this.FormattedInfo = RtfController.RtfBlockStart + " " + ExportFileController.GetRtfUnicodeEscapedString(value.ToString(), true) + " " + RtfController.RtfBlockEnd;
                }
                else if (string.Compare(key, "Info2", true) == 0)
                {
                    this.Info2 = ExportFileController.ConvertLines((string)value);
                    this.FormattedInfo2 = RtfController.RtfBlockStart + " " + ExportFileController.GetRtfUnicodeEscapedString(value.ToString(), true) + " " + RtfController.RtfBlockEnd;
                }
                else if (string.Compare(key, "Info3", true) == 0)
                {
                    this.Info3 = ExportFileController.ConvertLines((string)value);
                    this.FormattedInfo3 = RtfController.RtfBlockStart + " " + ExportFileController.GetRtfUnicodeEscapedString(value.ToString(), true) + " " + RtfController.RtfBlockEnd;
                }
                #endregion Info
                else if (string.Compare(key, "MaximumDiscount", true) == 0)
                {
                    // MaximumDiscount, WebShopPrice, CashbackValue and the other Convert.ToDecimal
                    // keys outside the zero list turn null into 0, but throw FormatException on
                    // empty text.
                    this.MaximumDiscount = Convert.ToDecimal(value);
                }
                #region webshop
                else if (string.Compare(key, "IsVisibleInWebShop", true) == 0)
                {
                    // Flags are unboxed directly, as are the dates EndOfLife and LastTimeBuy. The
                    // value must therefore be an actual bool or DateTime; null or text such as
                    // "true" throws.
                    this.IsVisibleInWebShop = (bool)value;
                }
                else if (string.Compare(key, "WebShopDescription", true) == 0)
                {
                    // The web shop and SEO texts are cast, not converted. Null therefore stays
                    // null instead of becoming an empty string as it does for Name or Shortname.
                    this.WebShopDescription = (string)value;
                }
                else if (string.Compare(key, "WebShopDescription2", true) == 0)
                {
                    this.WebShopDescription2 = (string)value;
                }
                else if (string.Compare(key, "WebShopName", true) == 0)
                {
                    this.WebShopName = (string)value;
                }
                else if (string.Compare(key, "WebShopPrice", true) == 0)
                {
                    this.WebShopPrice = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "SeoFocusKeyphrase", true) == 0)
                {
                    this.SeoFocusKeyphrase = (string)value;
                }
                else if (string.Compare(key, "SeoTitle", true) == 0)
                {
                    this.SeoTitle = (string)value;
                }
                else if (string.Compare(key, "SeoMetaDescription", true) == 0)
                {
                    this.SeoMetaDescription = (string)value;
                }
                else if (string.Compare(key, "CashbackValue", true) == 0)
                {
                    this.CashbackValue = Convert.ToDecimal(value);
                }
                #endregion
                else if (string.Compare(key, "CountryOfOrigin", true) == 0)
                {
                    this.CountryOfOrigin = (Country)value;
                }
                else if (string.Compare(key, "EndOfLife", true) == 0)
                {
                    this.EndOfLife = (DateTime)value;
                }
                else if (string.Compare(key, "LastTimeBuy", true) == 0)
                {
                    this.LastTimeBuy = (DateTime)value;
                }
                else if (string.Compare(key, "IsNotReturnable", true) == 0)
                {
                    this.IsNotReturnable = (bool)value;
                }
                else if (string.Compare(key, "AffectsExistingProjectCalculationsStartingAtValue", true) == 0)
                {
                    this.AffectsExistingProjectCalculationsStartingAtValue = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "IsRestrictedDisposable", true) == 0)
                {
                    this.IsRestrictedDisposable = (bool)value;
                }
                else if (string.Compare(key, "IsAutomaticDisposal", true) == 0)
                {
                    this.IsAutomaticDisposal = (bool)value;
                }
                else if (string.Compare(key, "AverageReplacementPrice", true) == 0)
                {
                    // AverageReplacementPrice and AverageInsuranceValue are not in the zero list.
                    // Here null throws NullReferenceException and empty text throws
                    // FormatException, unlike the Price keys.
                    this.AverageReplacementPrice = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "AverageInsuranceValue", true) == 0)
                {
                    this.AverageInsuranceValue = decimal.Parse(value.ToString());
                }
                else if (string.Compare(key, "PurchaseQuantityEqualsSalesQuantity", true) == 0)
                {
                    this.PurchaseQuantityEqualsSalesQuantity = (bool)value;
                }
                else if (string.Compare(key, "HasWorkingdays", true) == 0)
                {
                    this.HasWorkingdays = (bool)value;
                }
                else if (string.Compare(key, "IsComponent", true) == 0)
                {
                    this.IsComponent = (bool)value;
                }
                else if (string.Compare(key, "HasComponents", true) == 0)
                {
                    this.HasComponents = (bool)value;
                }
                else if (string.Compare(key, "SecondaryUnitExchangeFactor", true) == 0)
                {
                    this.SecondaryUnitExchangeFactor = Convert.ToDecimal(value);
                }
                else if (string.Compare(key, "Notice", true) == 0)
                {
                    // Before being added, the notice is stamped with this article's Hashcode as it
                    // is at this moment and with the ArticleSummary owner type, so Hashcode should
                    // already be set when notices are imported. Each call adds again, with no
                    // duplicate check here.
                    Notice newNotice = (Notice)value;
                    newNotice.OwnerHashcode = this.Hashcode;
                    newNotice.OwnerType = OwnerType.ArticleSummary;
                    this.Notices.Add(newNotice);
                }
                else if (string.Compare(key, "GenericPropertyValue", true) == 0)
                {
                    // Generic property values are attached the same way: owned by this article
                    // through its Hashcode and collected in PropertyValues.
                    PropertyValue newPropertyValue = (PropertyValue)value;
                    newPropertyValue.OwnerHashcode = this.Hashcode;
                    newPropertyValue.OwnerType = OwnerType.ArticleSummary;
                    this.PropertyValues.Add(newPropertyValue);
                }
                else if (key == "ManagementType" && value is ArticleManagementType)
                {
                    // Unlike every other key, this one is compared case-sensitively and also needs
                    // a value of type ArticleManagementType. A different spelling, or a value of
                    // another type, falls through to the reflection fallback.
                    this.ManagementType = (ArticleManagementType)value;
                }
                else
                {
                    // Unmatched keys with a null or empty-string value are ignored, so a blank
                    // cell never clears a property through reflection.
                    if (value != null)
                    {
                        if (value is string && ((string)value) == String.Empty)
                        {
                        }
                        else
                            SetValueByReflection(key, value);
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is logged with the offending key appended to the exception text. It
                // is then rethrown with throw;, so the caller sees the original exception and its
                // stack trace.
                ExceptionLog ex = new ExceptionLog(e.ToString() + $"{System.Environment.NewLine}Key = {key}", Configuration.Instance.LogPath, this);
                throw;
            }
        }

        /// <summary>
        /// Writes value to the public instance property whose name equals key. The lookup is
        /// case-sensitive, so a key that matched above only by ignoring case may not be found here.
        /// A missing or read-only property is skipped without error.
        /// </summary>
        private void SetValueByReflection(string key, object value)
        {
            PropertyInfo info = this.GetType().GetProperty(key, BindingFlags.Instance | BindingFlags.Public);
            if ((null != info) && info.CanWrite)
            {
                // Values for int properties are converted, so text such as "42" or a long 42
                // becomes 42.
                if (info.PropertyType == typeof(int))
                {
                    info.SetValue(this, Convert.ToInt32(value), null);
                }
                else if (info.PropertyType?.BaseType == typeof(TranslatableEnum))
                {
                    // Properties whose immediate base class is TranslatableEnum are set through
                    // the static generic SetTranslatableEnumValue, built for the property's type
                    // and invoked with this object, the property and the raw value.
                    typeof(TranslatableEnum).GetMethod("SetTranslatableEnumValue").MakeGenericMethod(info.PropertyType).Invoke(null, new object[] { this, info, value});
                }
                else
                {
                    // Any other property receives the value as it is, so its runtime type must be
                    // assignable to the property type, or SetValue throws.
                    info.SetValue(this, value, null);
                }
            }
        }

        /// <summary>
        /// Gibt die Properties zurueck, die exportiert werden und belegt auch gleich die Export-Properties mit den jeweiligen Uebersetzungen (in Abhaengigkeit von der aktuellen Sprache).
        /// </summary>
        /// <returns></returns>
        public static List<Property> GetExportablePropertiesIncludingTranslatables()
        {
            // Without a current DataCollection there is no configuration or language list to read,
            // so an empty list is returned.
            DataCollection dataCollection = DataCollection.CurrentInstance;
            if (dataCollection == null)
                return new List<Property>();

            // ArticleSummary Properties from exportable config
            List<Property> properties = ExportableController.GetExportablePropertiesForOwnerType(dataCollection.Configuration, OwnerType.ArticleSummary, dataCollection.ExportableProperties);

            // ArticleSummaryText translatable Properties, Create new Property based on exportproperty
            properties.AddRange(GetTranslatableProperties());

            // The result lists the configured ArticleSummary properties first, followed by the
            // generated translatable ones.
            return properties;
        }

        /// <summary>
        /// Creates one string property per translatable ArticleSummaryText property and language.
        /// </summary>
        /// <returns></returns>
        public static List<Property> GetTranslatableProperties()
        {
            // dataCollection is not checked for null here; the method relies on a current
            // DataCollection, which the caller above ensures before calling it.
            DataCollection dataCollection = DataCollection.CurrentInstance;

            List<Property> exportProperties = new List<Property>();

            // Takes every public property of ArticleSummaryText except the twelve bookkeeping
            // names listed, such as Hashcode, OwnerHashcode and the created and changed stamps.
            // Only the remaining properties become export columns.
            IEnumerable<PropertyInfo> articleSummaryTextProperties = typeof(ArticleSummaryText).GetProperties().Where(tp => tp.Name != "IsDeleted"
                    && tp.Name != "IsLoaded"
                    && tp.Name != "IsStored"
                    && tp.Name != "HasChanged"
                    && tp.Name != "TrackPropertyChanged"
                    && tp.Name != "LastModifiedByHashcode"
                    && tp.Name != "CreatedByHashcode"
                    && tp.Name != "Created"
                    && tp.Name != "Changed"
                    && tp.Name != "OwnerHashcode"
                    && tp.Name != "Hashcode"
                    && tp.Name != "TranslationCollectionHashcode");


            // One export property is produced per remaining property and language, grouped by
            // property. For example, 3 properties and 2 languages give 6 entries, ordered A in
            // language 1, A in language 2, B in language 1, and so on.
            foreach (PropertyInfo propertyInfo in articleSummaryTextProperties)
            {
                foreach (TranslationCollection translationCollection in dataCollection.Languages)
                {
                    // The generated identifier serves as both Hashcode and PropertyName, which
                    // ties the column to one property in one language. The display text is used as
                    // both translation code and translated name.
                    String propertyName = TranslationController.GenerateTranslatedPropertyIdentifier(propertyInfo.Name, translationCollection.Name);
                    String translationCode = TranslationController.GenerateTranslateablePropertyDisplayName(dataCollection, propertyInfo.Name, translationCollection.Name);
                    // Every generated property is exported as String content, whatever the type of
                    // the underlying ArticleSummaryText property.
                    Property exportableProperty = new Property()
                    {
                        ContentType = Property.PropertyContentType.String,
                        Hashcode = propertyName,
                        PropertyName = propertyName,
                        PropertyTranslationCode = translationCode,
                        TranslatedName = translationCode
                    };
                    exportProperties.Add(exportableProperty);
                }

            }

            // With no languages, or no remaining properties, the returned list is empty.
            return exportProperties;
        }

        #endregion Export

        #endregion Export/Import
    }



}
