/*
 * Holds the pricing, quantity and lookup members of the article summary partial class. Bulk prices
 * are reset to a standard entry plus any matching extra prices, and RebuildPrices then flattens
 * them into Prices. Booked and coming quantities come from the
 * PUBLIC_ARTICLE_GET_POTENTIAL_QUANTITY procedure. Its rows are merged per position by
 * ReadAddUniqueComingQuantityHelpers, either for one article or in bulk through
 * GetComingQuantityHelpers. Property values, the maximum discount and the indexer fall back in
 * turn to the article, its group, or the current DataCollection.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DatabaseApi.Adapter;
using System.Linq;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.Core.Storing.Controller;
using System.Windows;
using System.Data;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class ArticleSummary : StorableBase, 
        IImportable, IExportable, 
        ISuggestion, 
        IPropertyValueHolder, IPopupStorable,
        IStoringEventListener, IComparable
    {
        public bool CheckCompleteTranslationForCurrentLanguage()
        {
            // Returns true when the translation controller reports no missing ArticleSummaryText
            // properties for the current UI language.
            return !(TranslationController.IsTranslationMissingProperties<ArticleSummaryText>(Translations, TranslationController.CurrentUILanguage));
        }

        public List<ArticleType> GetPossibleArticleTypesForConversion()
        {
            List<ArticleType> result = new List<ArticleType>();

            // Containers cannot be converted, so they get an empty list; any article type not
            // handled below also yields an empty list.
            if (ArticleVariation == ArticleVariation.Container)
            {
                return result;
            }

            // Rental and Selling can each become any of the other three types, while Facilities
            // and Service can only become Rental or Selling.
            if (ArticleType == ArticleType.Rental)
            {
                result.Add(ArticleType.Selling);
                result.Add(ArticleType.Facilities);
                result.Add(ArticleType.Service);
            }
            else if (ArticleType == ArticleType.Selling)
            {
                result.Add(ArticleType.Rental);
                result.Add(ArticleType.Facilities);
                result.Add(ArticleType.Service);
            }
            else if (ArticleType == ArticleType.Facilities)
            {
                result.Add(ArticleType.Rental);
                result.Add(ArticleType.Selling);
            }
            else if (ArticleType == ArticleType.Service)
            {
                result.Add(ArticleType.Rental);
                result.Add(ArticleType.Selling);
            }

            return result;
        }

        /// <summary>
        ///     Assign a list of <see cref="BulkPrice" />s to the
        ///     <see cref="ArticleSummary" /> (by appending it to this
        ///     article properties list and rebuild the <see cref="Prices" />
        ///     afterwards).
        /// </summary>
        /// <param name="allBulkPrices"></param>
        public void AssignBulkPrices(
          IEnumerable<BulkPrice> allBulkPrices = null)
        {
            // The list is rebuilt from scratch with the standard bulk price first, so it always
            // comes first in Prices after the rebuild.
            this.BulkPrices.Clear();
            this.BulkPrices.Add(this.StandardBulkPrice);
            if (allBulkPrices != null)
            {
                // Only prices whose ArticleSummaryHashcode equals this article's hashcode are
                // added, through AddUniqueRange.
                this.BulkPrices.AddUniqueRange<BulkPrice>(allBulkPrices.Where<BulkPrice>(bp => bp.ArticleSummaryHashcode == this.Hashcode));
            }
            this.RebuildPrices();
        }

        /// <summary>
        ///     Assign a list of <see cref="BulkPrice" />s to the
        ///     <see cref="ArticleSummary" /> (by appending it to this
        ///     article properties list and rebuild the <see cref="Prices" />
        ///     afterwards).
        /// </summary>
        /// <param name="allBulkPrices"></param>
        public void AssignBulkPrices(
          ILookup<string, BulkPrice> allBulkPrices = null)
        {
            // Unlike the IEnumerable overload, this one puts a freshly constructed BulkPrice for
            // this article first instead of StandardBulkPrice.
            this.BulkPrices.Clear();
            BulkPrice bulkPrice = new BulkPrice(this);
            this.BulkPrices.Add(bulkPrice);
            if (allBulkPrices != null)
            {
                // An ILookup indexer returns an empty sequence for a missing key, so an article
                // with no extra prices keeps only the new first entry.
                this.BulkPrices.AddRange((IEnumerable<BulkPrice>)allBulkPrices[this.Hashcode].ToList<BulkPrice>());
            }
            this.RebuildPrices();
        }

        /// <summary>
        ///     Rebuild the price list for the <see cref="Prices" /> property
        ///     by combining each <see cref="Price" /> of all <see cref="BulkPrice" />s.
        /// </summary>
        public void RebuildPrices()
        {
            // Prices is replaced with a new list rather than cleared, and it keeps the order of
            // BulkPrices.
            this.Prices = new List<Price>();
            foreach (BulkPrice bulkPrice in this.BulkPrices)
            {
                this.Prices.AddRange((IEnumerable<Price>)bulkPrice.GetPrices());
            }
        }

        public void BulkSavePropertyValues()
        {
            // Writes the whole PropertyValues collection in one call through the shared _client.
            PropertyValueHolder.BulkSavePropertyValues(_client, this.PropertyValues);
        }

        public void LoadPropertyValues()
        {
            try
            {
                // The list is cleared before the query, so a failure leaves it empty or partly
                // filled; the exception is only logged, not rethrown.
                this.PropertyValues.Clear();

                _client.QueueDbStoredProcCommand("SYS_PROPERTY_VALUE_GET_DEFINITION", delegate (IDbCommand command)
                {
                    command.Parameters.Add(_client.CreateParameter("@ownerHashcode", this.Hashcode));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var pv = new PropertyValue(_configuration, _client);
                            // The values are flagged as loaded and stored because they come
                            // straight from the database.
                            pv.IsLoaded = true;
                            pv.IsStored = true;

                            PropertyValueHolder.DefinitionReadDataReader(_configuration, _client, pv, reader);

                            this.PropertyValues.Add(pv);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log(this);
            }
        }

        //---------- Get ----------//

        public string NameAndNumberPathOptimized => string.Join("_", $"{Name} ({Barcode})".Split(Path.GetInvalidFileNameChars()));

        /// <summary>
        /// For example, Name "Drill" with Barcode "123" gives "Drill (123)";
        /// NameAndNumberPathOptimized above splits that text at invalid file name characters and
        /// joins the parts with "_", so "A/B (123)" becomes "A_B (123)".
        /// </summary>
        public string NameAndNumber => $"{Name} ({Barcode})";


		private bool propertyValuesLoaded;
		public bool PropertyValuesLoaded
        {
            get { return this.propertyValuesLoaded; }
            set { this.propertyValuesLoaded = value; }
        }

        /// <summary>
        ///     Wordaround for indexed xaml property access pattern.
        /// </summary>
        public object this[string hashcode]
        {
            get
            {
                // Takes the value of the first property value with the given property hashcode; a
                // missing entry and a null value are treated alike.
                object pd = this.PropertyValues?.FirstOrDefault(pv => pv.PropertyHashcode == hashcode)?.Value;
                // When no value is found, the default for the property's type is looked up in the
                // current DataCollection, if one exists.
                if (pd == null && IxriNo.DataWarehouse.DataCollection.CurrentInstance != null)
                {
                    var valueProperty = IxriNo.DataWarehouse.DataCollection.CurrentInstance.Properties[hashcode];
                    if (valueProperty != null)
                    {
                        pd = PropertyType.GetDefaultValue(valueProperty.PropertyType);
                    }
                }
                return pd;
            }
            set
            {
                // Assignments through the indexer are discarded, so binding writes have no effect.
                return;
            }
        }

        /// <summary>
        ///     Reset the <see cref="BulkPrices" /> of this <see cref="ArticleSummary" />
        ///     to its standard <see cref="BulkPrice" />. This function should used
        ///     in the import context when the prices are parsed by the <see cref="ArticleSummary" />
        ///     not the standard <see cref="BulkPrice" />.
        /// </summary>
        public void CreateBulkDefinitionForImport()
        {
            // Unlike AssignBulkPrices, this does not call RebuildPrices, so Prices keeps its old
            // contents until it is rebuilt.
            if (this.BulkPrices != null)
            {
                this.BulkPrices.Clear();
                this.BulkPrices.Add(this.StandardBulkPrice);
            }
        }

        //---------- Properties ----------//

        /// <summary>
        /// Indicates if the container is a blueprint
        /// </summary>
        public bool IsBlueprintContainer
        {
            get
            {
                // True only for a container that is not an offset container.
                return this.ArticleVariation == ArticleVariation.Container && !this.IsOffsetContainer;
            }
            set
            {
                // The setter changes only IsOffsetContainer, so setting true on an article that is
                // not a container still reads back false.
                this.IsOffsetContainer = !value;
            }
        }

        /// <summary>
        /// <para>
        /// The default image for this article.
        /// </para>
        /// </summary>
        /// <returns>A default image or null</returns>
        public Image DefaultImage
        {
            get
            {
                Image defaultImage = null;

                // Returns the first image whose IsDefault is true, or null when Images is null,
                // empty or has no default.
                if (Images != null && Images.Count > 0)
                {
                    for (int i = 0; i < Images.Count; i++)
                    {
                        var img = Images[i];
                        if (img.IsDefault == true)
                        {
                            defaultImage = img;
                            break;
                        }
                    }
                }

                return defaultImage;
            }
        }
        
        public bool ContainerChildrenLoaded { get; internal set; }


        [StorableProperty(ColumnOverrideName = "DataWarehouseProdType")]
        public DataWarehouseProdType DataWarehouseProdType
        {
            get => this._dataWarehouseProdType;
            set => this.SetPropertyField(ref this._dataWarehouseProdType, value);
        }

        [StorableProperty(ColumnOverrideName = "DataWarehouseUm")]
        public DataWarehouseUm DataWarehouseUm
        {
            get => this._dataWarehouseUm;
            set => this.SetPropertyField(ref this._dataWarehouseUm, value);
        }

        [StorableProperty(ColumnOverrideName = "DataWarehouseSubgroup")]
        public string DataWarehouseSubgroup
        {
            get => this._dataWarehouseSubgroup;
            set
            {
                // Values longer than six characters are cut, for example "ABCDEFGH" becomes
                // "ABCDEF"; null passes through because the null-conditional comparison is false.
                if (value?.Length > 6)
                {
                    value = value.Substring(0, 6);
                }
                this.SetPropertyField(ref this._dataWarehouseSubgroup, value);
            }
        }

        [StorableProperty]
        public string DirectoryDocumentPath
        {
            get
            {
                return _directoryDocumentPath;
            }
            set
            {
                this.SetPropertyField(ref _directoryDocumentPath, value);
            }
        }

        [StorableProperty]
        public bool IsSecondHand
        {
            get
            {
                return _isSecondHand;
            }
            set
            {
                this.SetPropertyField(ref _isSecondHand, value);
            }
        }


        [StorableProperty]
        public bool TransferToBelvidorOthers
        {
            get
            {
                return _transferToBelvidorOthers;
            }
            set
            {
                this.SetPropertyField(ref _transferToBelvidorOthers, value);
            }
        }


        [StorableProperty]
        public string TransferFromBelvidorOthersConnectionHashcode
        {
            get
            {
                return _transferFromBelvidorOthersConnectionHashcode;
            }
            set
            {
                this.SetPropertyField(ref _transferFromBelvidorOthersConnectionHashcode, value);
            }
        }


        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes, so "a'b" becomes "a''b", because the hashcodes are pasted
            // into the command text inside quotes rather than bound as parameters.
            return value?.Replace("'", "''");
        }

        public static ILookup<string, ComingQuantityHelper> GetComingQuantityHelpers(DataCollection dataCollection, List<ArticleSummary> summaries)
        {
            string summaryHashcodes;

            List<ComingQuantityHelper> helpers = new List<ComingQuantityHelper>();

            // A null or empty summaries list skips the database call and returns an empty lookup.
            if (summaries?.Count > 0)
            {
                summaryHashcodes = String.Join("', '", summaries.Select(s => EscapeSqlLiteral(s.Hashcode)).Distinct());

                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_POTENTIAL_QUANTITY", delegate (IDbCommand command)
                {
                    // The bulk query uses the Order process variation, the same as
                    // CalculatedComingQuantity.
                    command.Parameters.Add(dataCollection.Client.CreateParameter("@processVariation", ProcessVariation.Order.NumericValue));
                    command.CommandText = command.CommandText.Replace("@summaryHashcodes", "'" + summaryHashcodes + "'");
                    ReadAddUniqueComingQuantityHelpers(helpers, command);
                });
            }

            // The result is grouped by SummaryHashcode, so a caller can fetch each article's
            // helpers with its own hashcode.
            return helpers.ToLookup(h => h.SummaryHashcode);
        }

        public void CalculatedBookedQuantity(List<ComingQuantityHelper> helpers = null)
        {
            try
            {
                // Passing precomputed helpers skips the query; otherwise the Confirmation process
                // variation is queried for this article alone.
                if (helpers == null)
                {
                    _client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_POTENTIAL_QUANTITY", delegate (IDbCommand command)
                    {
                        command.Parameters.Add(_client.CreateParameter("@processVariation", ProcessVariation.Confirmation.NumericValue));
                        command.CommandText = command.CommandText.Replace("@summaryHashcodes", "'" + EscapeSqlLiteral(this.Hashcode) + "'");
                        helpers = new List<ComingQuantityHelper>();
                        ReadAddUniqueComingQuantityHelpers(helpers, command);
                    });
                }

                // Booked quantity is charged minus delivered; for example, charged 10 and 5 with
                // delivered 3 gives 12.
                decimal Total = helpers.Sum(h => h.ChargedAmount) - helpers.Sum(h => h.DeliveredAmount);
                this.BookedQuantity = Total;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                // Unlike LoadPropertyValues, errors are rethrown after logging.
                throw;
            }
        }

        public decimal GetMaximumDiscount(Client client = null)
        {
            decimal? maximumDiscount = null;

            // A client override with a non-null MaximumDiscount wins, even when that value is
            // zero.
            if (client != null)
            {
                var getArticleSummaryClientOverride = DataCollection.CurrentInstance.GetArticleSummaryClientOverrides(client, this.Hashcode)
                .FirstOrDefault(co => co.MaximumDiscount != null);

                if (getArticleSummaryClientOverride != null)
                {
                    maximumDiscount = getArticleSummaryClientOverride.MaximumDiscount.Value;
                }
            }

            if (maximumDiscount == null)
            {
                // Without an override, the article's own discount is used only when it is above
                // zero; otherwise the article group's value applies, and 0 is used when there is
                // no group.
                if (_maximumDiscount > 0)
                {
                    maximumDiscount = _maximumDiscount;
                }
                else if (ArticleGroup != null)
                {
                    maximumDiscount = ArticleGroup.MaximumDiscount;
                }
                else
                {
                    maximumDiscount = 0;
                }
            }

            return maximumDiscount.Value;
        }
        public void CalculatedComingQuantity(List<ComingQuantityHelper> helpers = null)
        {
            try
            {
                // Without precomputed helpers, the Order process variation is queried for this
                // article alone.
                if (helpers == null)
                {
                    _client.QueueDbStoredProcCommand("PUBLIC_ARTICLE_GET_POTENTIAL_QUANTITY", delegate (IDbCommand command)
                    {
                        command.Parameters.Add(_client.CreateParameter("@processVariation", ProcessVariation.Order.NumericValue));
                        command.CommandText = command.CommandText.Replace("@summaryHashcodes", "'" + EscapeSqlLiteral(this.Hashcode) + "'");
                        helpers = new List<ComingQuantityHelper>();
                        ReadAddUniqueComingQuantityHelpers(helpers, command);
                    });
                }

                // Coming quantity adds delivered to charged; with charged 10 and 5 and delivered 3
                // the result is 18.
                decimal Total = helpers.Sum(h => h.ChargedAmount) + helpers.Sum(h => h.DeliveredAmount);
                this.ComingQuantity = Total;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Read all <see cref="ComingQuantityHelper" />s and add them on by one
        /// (<see cref="ComingQuantityHelper.SummaryHashcode" />, <see cref="ComingQuantityHelper.PositionHashcode" />).
        /// </summary>
        /// <param name="helpers"></param>
        /// <param name="command"></param>
        public static void ReadAddUniqueComingQuantityHelpers(List<ComingQuantityHelper> helpers, IDbCommand command)
        {
            // Maps PositionHashcode to the first helper read for that position, so later rows for
            // the same position merge into it.
            Dictionary<string, ComingQuantityHelper> lookup = new Dictionary<string, ComingQuantityHelper>();

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var helper = new ComingQuantityHelper();

                    helper.SummaryHashcode = ReaderConversion.ToString(reader, "SummaryHashcode");
                    helper.ChargedAmount = ReaderConversion.ToDecimal(reader, "ChargedAmount");
                    helper.DeliveredAmount = ReaderConversion.ToDecimal(reader, "DeliveredAmount");
                    helper.PositionHashcode = ReaderConversion.ToString(reader, "PositionHashcode");
                    helper.ProcessHashcode = ReaderConversion.ToString(reader, "ProcessHashcode");

                    // For a repeated position only DeliveredAmount is added to; ChargedAmount and
                    // the other fields keep the first row's values. Two rows delivering 2 and 3
                    // give one helper with 5.
                    if (lookup.ContainsKey(helper.PositionHashcode))
                    {
                        lookup[helper.PositionHashcode].DeliveredAmount += helper.DeliveredAmount;
                    }
                    else
                    {
                        // New positions are appended to the caller's list in read order, and the
                        // caller's list is not cleared first.
                        helpers.Add(helper);
                        lookup[helper.PositionHashcode] = helper;
                    }
                }
            }
        }
    }
}
