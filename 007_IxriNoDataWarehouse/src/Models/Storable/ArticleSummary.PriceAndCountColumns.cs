/*
 * Computes the display and count values for an article summary. Price columns show selling prices
 * only when no user is logged in or the user has the ARTICLE/READ_SELLING_PRICES right, and they
 * convert between net and gross through Supply and the article's Tax. Count properties derive
 * stock figures from the management type, the variation and the article instances, using the
 * key-date window and the optional warehouse filters, so callers set those before reading.
 * Stockless articles report decimal.MaxValue or int.MaxValue as counts and empty strings in the
 * column variants. The search methods match a Wildcard against the summary's text fields, its
 * instances and its serials.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Config;
using Configuration = IxriNo.DataWarehouse.Models.Config.Configuration;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Enum;
using PdfSharp.Pdf;
using Brushes = System.Windows.Media.Brushes;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using RenreTra.TransferModels;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class ArticleSummary : StorableBase, IImportable, IExportable, ISuggestion, IPropertyValueHolder, IPopupStorable, IStoringEventListener, IComparable
    {
        /// <summary>
        /// Gross text of the first dynamic price. A stored gross price, or a zero price, is shown
        /// as it is. A stored net price is converted to gross with Tax. When the price is net and
        /// Tax is null, the result stays an empty string.
        /// </summary>
        public string Price1DynamicGrossPriceColumn
        {

            get
            {
                string result = String.Empty;
                // When there is no current user, the rights check is skipped and prices are shown.
                // Otherwise the user's combined rights bitmask must grant READ_SELLING_PRICES on
                // ARTICLE. Every price column below uses this same gate.
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                {
                    // Zero skips the conversion entirely, so a zero price prints even when Tax is
                    // null.
                    if (IsGrossPrice || Price1DynamicPrice == 0)
                    {
                        // "N" takes its digit count from the culture's NumberDecimalDigits, while
                        // converted values always use a fixed two decimals.
                        result = Price1DynamicPrice.ToString("N");
                    }
                    else if (Tax != null)
                    {
                        // The stored value is net here, so it is passed as PricePresentation.Net
                        // to obtain the gross amount.
                        result = Supply.ConvertPriceNetGross(Price1DynamicPrice, PricePresentation.Net, Tax).ToString("N2");
                    }

                }

                return result;
            }
        }

        /// <summary>
        /// Gross text of CashbackValue, built with the same rules as Price1DynamicGrossPriceColumn:
        /// gross or zero passes through, net is converted with Tax, and net without Tax gives an
        /// empty string.
        /// </summary>
        public string GrossCashbackColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                {
                    if (IsGrossPrice || CashbackValue == 0)
                    {
                        result = CashbackValue.ToString("N");
                    }
                    else if (Tax != null)
                    {
                        result = Supply.ConvertPriceNetGross(CashbackValue, PricePresentation.Net, Tax).ToString("N2");
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Net text of the first general price, mirroring the gross columns. A stored net price or
        /// a zero price passes through, and a stored gross price is converted to net with Tax.
        /// </summary>
        public string Price1GeneralNetPriceColumn
        {
            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                {
                    // IsGrossPrice being false means the stored value is already net.
                    if (!IsGrossPrice || Price1GeneralPrice == 0)
                    {
                        result = Price1GeneralPrice.ToString("N");
                    }
                    else if (Tax != null)
                    {
                        // The stored value is gross, so PricePresentation.Gross asks for the net
                        // equivalent.
                        result = Supply.ConvertPriceNetGross(Price1GeneralPrice, PricePresentation.Gross, Tax).ToString("N2");
                    }
                }

                return result;
            }

        }

        /// <summary>
        /// Net text of the first dynamic price, with the same branches as
        /// Price1GeneralNetPriceColumn.
        /// </summary>
        public string Price1DynamicNetPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                {
                    if (!IsGrossPrice || Price1DynamicPrice == 0)
                    {
                        result = Price1DynamicPrice.ToString("N");
                    }
                    else if (Tax != null)
                    {
                        result = Supply.ConvertPriceNetGross(Price1DynamicPrice, PricePresentation.Gross, Tax).ToString("N2");
                    }
                }

                return result;
            }

        }

        /// <summary>
        /// Net text of CashbackValue. A stored gross value is converted with Tax, and a missing Tax
        /// on a gross value leaves the result empty.
        /// </summary>
        public string NetCashbackColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                {
                    if (!IsGrossPrice || CashbackValue == 0)
                    {
                        result = CashbackValue.ToString("N");
                    }
                    else if (Tax != null)
                    {
                        result = Supply.ConvertPriceNetGross(CashbackValue, PricePresentation.Gross, Tax).ToString("N2");
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// Shows the stored first general price with two decimals, without any net/gross
        /// conversion, behind the selling-price rights gate.
        /// </summary>
        public string Price1GeneralPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price1GeneralPrice.ToString("N2");
                return result;
            }
        }
        /// <summary>
        /// Shows the stored first dynamic price, unconverted, with two decimals. The result is
        /// empty without the right.
        /// </summary>
        public string Price1DynamicPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price1DynamicPrice.ToString("N2");
                return result;
            }
        }
        /// <summary>
        /// Shows the second-level general price. Price levels 2 to 5 follow the same rights-gated,
        /// unconverted "N2" pattern.
        /// </summary>
        public string Price2GeneralPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price2GeneralPrice.ToString("N2");
                return result;
            }


        }
        /// <summary>
        /// Shows the second-level dynamic price, or an empty string without the right.
        /// </summary>
        public string Price2DynamicPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price2DynamicPrice.ToString("N2");
                return result;
            }

        }
        /// <summary>
        /// Shows the third-level general price, or an empty string without the right.
        /// </summary>
        public string Price3GeneralPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price3GeneralPrice.ToString("N2");
                return result;
            }

        }
        /// <summary>
        /// Shows the third-level dynamic price, or an empty string without the right.
        /// </summary>
        public string Price3DynamicPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price3DynamicPrice.ToString("N2");
                return result;
            }

        }

        /// <summary>
        /// Shows the fourth-level general price, or an empty string without the right.
        /// </summary>
        public string Price4GeneralPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price4GeneralPrice.ToString("N2");
                return result;
            }

        }
        /// <summary>
        /// Shows the fourth-level dynamic price, or an empty string without the right.
        /// </summary>
        public string Price4DynamicPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price4DynamicPrice.ToString("N2");
                return result;
            }

        }

        /// <summary>
        /// Shows the fifth-level general price, or an empty string without the right.
        /// </summary>
        public string Price5GeneralPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price5GeneralPrice.ToString("N2");
                return result;
            }

        }
        /// <summary>
        /// Shows the fifth-level dynamic price, or an empty string without the right.
        /// </summary>
        public string Price5DynamicPriceColumn
        {

            get
            {
                string result = String.Empty;
                if (DataCollection.CurrentInstance.CurrentUser == null || UserRightsController.ProoveUserRight(Configuration.Instance, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "ARTICLE", "READ_SELLING_PRICES"))
                    result = Price5DynamicPrice.ToString("N2");
                return result;
            }

        }
        /// <summary>
        /// Transient values wrapped around backing fields. They carry no StorableProperty
        /// attribute, so they only hold state while in memory.
        /// </summary>
        public ArticleReference TempArticleReference { get => _tempArticleReference; set => _tempArticleReference = value; }
        public bool TempIsBidirectional { get => _tempIsBidirectional; set => _tempIsBidirectional = value; }
        public bool TempAlternativeArticleHighlightRow { get => _tempAlternativeArticleHighlightRow; set => _tempAlternativeArticleHighlightRow = value; }
        public string TempWarehouseName { get; set; }

        /// <summary>
        /// Per-warehouse minimum availabilities keyed by string. The property is not stored and
        /// starts as null until assigned.
        /// </summary>
        public Dictionary<string, decimal> TemporaryWarehouseMinAvailabilities { get; set; }

        /// <summary>
        /// Builds the suggestion text as "type | count | name".
        /// </summary>
        public string SuggestionName
        {
            get
            {
                // Stockless and Undefined articles show "∞" instead of a number. A null
                // ArticleType falls to the else branch, where the null-conditional leaves the
                // first part empty.
                if (ArticleType != null && ArticleType.In(ArticleType.Stockless, ArticleType.Undefined))
                {
                    return string.Format("{0} | {1} | {2}", 
  ArticleType.ShortDisplayName, "∞", CommonName);
                }
                else
                {
                    // CountNotBroken is read here, so the shown count depends on the current key
                    // dates and may come from its 60-second cache.
                    return string.Format("{0} | {1} | {2}", 
  ArticleType?.ShortDisplayName, CountNotBroken, CommonName);
                }
            }
        }

        /// <summary>
        /// Leaves out the count, so sorting suggestions does not change as stock changes.
        /// </summary>
        public string SuggestionSortName { get { return string.Format("{0} | {1}", ArticleType?.ShortDisplayName, CommonName); } }

        /// <summary>
        /// String binding over ChargedAmount. The setter parses the input with the ToDecimal
        /// extension, and the getter uses default decimal formatting.
        /// </summary>
        public string CountSelectedBinding { get { return ChargedAmount.ToString(); } set { ChargedAmount = value.ToDecimal(); } }

        /// <summary>
        /// One-to-many notices linked through the OwnerHashcode column on both sides. With
        /// DeleteChildren and DeleteRemovedChildren set, the storing layer is told to delete the
        /// notices along with the summary and to delete notices that are removed from the list.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.OneToN, ChildColumnOverrideName = "OwnerHashcode", ColumnOverrideName = "OwnerHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<Notice> Notices { get => _notices; set => this.SetPropertyField(ref _notices, value, "Notices"); }
        public List<string> ArticlesSelected { get; set; }
        /// <summary>
        /// Joins the names of all availability groups with ", ".
        /// </summary>
        public string AvailabilityGroupsColumn
        {
            get { return string.Join(", ", AvailabilityGroups.Select(ag => ag.Name)); }
        }

        /// <summary>
        /// The grid column for the availability groups. It is not stored; it shows the names of
        /// all groups in AvailabilityGroups, joined by commas, and is empty when there are none.
        /// </summary>
        public string AvailabilityGroup
        {
            get { return AvailabilityGroups == null ? string.Empty : string.Join(", ", AvailabilityGroups.Select(ag => ag.Name)); }
        }

        /// <summary>
        /// The plain value edited through CountSelectedBinding.
        /// </summary>
        public decimal ChargedAmount { get; set; }

        public string ReferenceNotice { get; set; }

        public decimal ReservedSummaryAmount { get; set; }

        public decimal BookedSummaryAmount { get; set; }

        /// <summary>
        /// Read-only alias for OffsetAmount.
        /// </summary>
        public decimal Offset { get { return OffsetAmount; } }


        /// <summary>
        /// Counts broken instances that are not offset parts. Archived instances are included,
        /// unlike in CountBroken.
        /// </summary>
        public decimal BrokenQuantity
        { get { return ArticleInstances.Count(article => article.IsBroken && !article.IsOffsetPart); } }
        /// <summary>
        /// Counts broken instances that belong to an offset, archived instances included.
        /// </summary>
        public decimal BrokenQuantityInOffset
        { get { return ArticleInstances.Count(article => article.IsBroken && article.IsOffsetPart); } }
        /// <summary>
        /// Only containers can report broken parts. Every other variation returns false without
        /// touching ArticleInstances.
        /// </summary>
        public bool HasBrokenContainerParts
        {
            get
            {
                var result = false;
                if (ArticleVariation == ArticleVariation.Container)
                {
                    result = ArticleInstances.Any(article => article.HasBrokenContainerParts);
                }
                return result;
            }
        }



        /// <summary>
        /// Mass articles keep the booked figure in BookedQuantity, while instance-managed articles
        /// count their booked instances.
        /// </summary>
        public decimal BookedAmount
        {
            get
            {
                if (ManagementType == ArticleManagementType.MassArticle)
                {
                    return BookedQuantity;
                }
                return ArticleInstances.Count(article => article.IsBooked);
            }
        }

        /// <summary>
        /// Start and end of the key-date window. An instance counts only if its FirstAvailableDay
        /// is on or before the start and its LastAvailableDay is on or after the end.
        /// </summary>
        public DateTime CountKeyDateStart { get; set; }
        public DateTime CountKeyDateEnd { get; set; }
        /// <summary>
        /// Optional filters applied only by CountOwn and CountUsable. A null value disables that
        /// filter.
        /// </summary>
        public Warehouse CountFilterWarehouse { get; set; }
        public WarehouseStoragePlace CountFilterWarehouseStoragePlace { get; set; }

        /// <summary>
        /// Available quantity. For a mass article it is Amount minus OffsetAmount, so Amount 10
        /// with Offset 3 gives 7. A non-offset container delegates to ArticleController over the
        /// key dates. Any other article takes the controller's base count minus OffsetAmount. With
        /// null instances and none of these cases, the result stays 0.
        /// </summary>
        public decimal Count
        {
            get
            {
                var result = default(decimal);

                if (ManagementType == ArticleManagementType.MassArticle)
                {
                    result = Amount - OffsetAmount;
                }
                else
                {
                    if (ArticleVariation == ArticleVariation.Container && !IsOffsetContainer)
                        result = ArticleController.CalculateTotalContainerAmount(this, CountKeyDateStart, CountKeyDateEnd);
                    else if (ArticleInstances != null)
                        result = ArticleSummaryController.GetArticleCountBase(this).Count - OffsetAmount;
                }
                // Stockless overrides every branch above, so Count returns decimal.MaxValue for
                // stockless articles.
                if (ArticleType == ArticleType.Stockless)
                result = decimal.MaxValue;

                return result;
            }
        }

        /// <summary>
        /// Counts non-archived broken instances outside any offset, but only for instance-managed
        /// articles. All others return 0.
        /// </summary>
        public int CountBroken
        {
            get
            {
                var result = 0;
                if (ArticleInstances != null && ManagementType == ArticleManagementType.Instance)
                {
                    result = ArticleInstances.Count(a => a.IsArchived == false && a.IsBroken && !a.IsOffsetPart);
                }
                return result;
            }
        }

        /// <summary>
        /// Same filter as CountBroken, restricted to instances that are offset parts.
        /// </summary>
        public int CountBrokenInOffset
        {
            get
            {
                var result = 0;
                if (ArticleInstances != null && ManagementType == ArticleManagementType.Instance)
                {
                    result = ArticleInstances.Count(a => a.IsArchived == false && a.IsBroken && a.IsOffsetPart);
                }
                return result;
            }
        }
        /// <summary>
        /// Usable count for the key-date window, cached for 60 seconds per window.
        /// </summary>
        public decimal CountNotBroken
        {
            get
            {
                decimal result;
                // The cache key is derived only from the two key dates, so the warehouse filters
                // and instance changes are not part of it.
                var hashKey = ((CountKeyDateStart.ToString() + CountKeyDateEnd.ToString()).GetHashCode()).ToString();
                // A cached tuple is reused while it is younger than 60 seconds. An entry stored at
                // time t is used until just before t plus 60 seconds.
                if (_countNotBrokenCache[hashKey] is Tuple<DateTime, decimal> cachedResult && cachedResult.Item1.AddSeconds(60) > DateTime.Now)
                    result = cachedResult.Item2;
                else
                {
                    // Count is the fallback for mass and other articles. For instance-managed
                    // articles it is replaced by a count of non-archived, unbroken, non-offset
                    // instances available across the whole window. This replacement also applies
                    // to stockless instance-managed articles, which then get a real count instead
                    // of decimal.MaxValue.
                    result = Count;
                    if (ArticleInstances != null && ManagementType == ArticleManagementType.Instance)
                        result = ArticleInstances.Count(a => !a.IsArchived && a.FirstAvailableDay <= CountKeyDateStart && a.LastAvailableDay >= CountKeyDateEnd && !a.IsBroken && !a.IsOffsetPart);
                    // Stores the result with the current time, which restarts the 60-second
                    // lifetime for this window.
                    _countNotBrokenCache[hashKey] = new Tuple<DateTime, decimal>(DateTime.Now, result);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns empty for stockless articles, compared here by the "STOCKLESS" value string, and
        /// for amounts at or above int.MaxValue. Any other amount is shown with two decimals.
        /// </summary>
        public string AmountColumn
        {
            get
            {
                if (ArticleType.Value == "STOCKLESS" || Amount >= int.MaxValue)
                    return string.Empty;
                return Amount.ToString("N2");
            }
        }

        /// <summary>
        /// Hides stockless articles and any count at or above int.MaxValue, which keeps
        /// decimal.MaxValue out of the grid. Count is computed up to twice in this getter.
        /// </summary>
        public string CountColumn
        {
            get
            {
                var result = string.Empty;

                if (ArticleType != ArticleType.Stockless && Count < int.MaxValue)
                {
                    result = Count.ToString("N2");
                }

                return result;
            }
        }

        /// <summary>
        /// Delegates to ProcessPacklistController for the instances. With no instances, the result
        /// is an empty string.
        /// </summary>
        public string ExternalSuppliersColumn
        {
            get
            {
                var result = string.Empty;
                if (ArticleInstances != null && ArticleInstances.Count > 0)
                {
                    result = ProcessPacklistController.GetExternalSuppliersForArticles(ArticleInstances);
                }
                return result;
            }
        }

        /// <summary>
        /// Delegates to ProcessPacklistController for the storage places of the instances,
        /// returning empty when there are none.
        /// </summary>
        public string InstanceWarehouseStoragePlaceColumn
        {
            get
            {
                var result = string.Empty;
                if (ArticleInstances != null && ArticleInstances.Count > 0)
                {
                    result = ProcessPacklistController.GetInstanceWarehouseStoragePlaceForArticles(ArticleInstances);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns true as soon as any non-null text field matches. Because &amp;&amp; binds
        /// tighter than ||, each null check guards only its own match. After the text fields, the
        /// instances are searched, then the serials, in that order.
        /// </summary>
        public bool ArticleSummaryContainValue(Wildcard wildcard)
        {
            return CommonName != null && wildcard.IsMatch(CommonName) ||
            Shortname != null && wildcard.IsMatch(Shortname) ||
            ClientOverrideName != null && wildcard.IsMatch(ClientOverrideName) ||
            ClientOverrideBarcode != null && wildcard.IsMatch(ClientOverrideBarcode) ||
            ClientOverrideInfo != null && wildcard.IsMatch(ClientOverrideInfo) ||
            ClientOverrideInfo2 != null && wildcard.IsMatch(ClientOverrideInfo2) ||
            ClientOverrideInfo3 != null && wildcard.IsMatch(ClientOverrideInfo3) ||
            Name != null && wildcard.IsMatch(Name) ||
            Barcode != null && wildcard.IsMatch(Barcode) ||
            Addition != null && wildcard.IsMatch(Addition) ||
            Addition2 != null && wildcard.IsMatch(Addition2) ||
            Addition3 != null && wildcard.IsMatch(Addition3) ||
            Details != null && wildcard.IsMatch(Details) ||
            Info != null && wildcard.IsMatch(Info) ||
            Info2 != null && wildcard.IsMatch(Info2) ||
            Info3 != null && wildcard.IsMatch(Info3) ||
            ArticlesContainValue(wildcard) ||
            SerialsContainValue(wildcard);
        }

        /// <summary>
        /// Scans the instances in order and stops at the first hit. Each instance is checked on
        /// serial number, article number, scan codes and property values, with the values compared
        /// by their ToString text.
        /// </summary>
        public bool ArticlesContainValue(Wildcard wildcard)
        {
            bool result = false;
            if (ArticleInstances != null)
            {
                for (int index = 0; index < ArticleInstances.Count; index++)
                {
                    if (ArticleInstances[index].SerialNumber != null && wildcard.IsMatch(ArticleInstances[index].SerialNumber) ||
                        ArticleInstances[index].ArticleNumber != null && wildcard.IsMatch(ArticleInstances[index].ArticleNumber) ||
                        ArticleInstances[index].ScanCodes.Count > 0 && ArticleInstances[index].ScanCodes.Any(sc => wildcard.IsMatch(sc.Code)) ||
                        ArticleInstances[index].PropertyValues != null && ArticleInstances[index].PropertyValues.Any(pv => pv.Value != null && wildcard.IsMatch(pv.Value.ToString())))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Matches on serial number or comment. A null Serials list returns false.
        /// </summary>
        public bool SerialsContainValue(Wildcard wildcard)
        {
            bool result = false;
            if (Serials != null)
            {
                foreach (Serial serial in Serials)
                {
                    if (serial.SerialNumber != null && wildcard.IsMatch(serial.SerialNumber) || serial.Comment != null && wildcard.IsMatch(serial.Comment))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Stored archive flag. The setter goes through SetPropertyField so the storing layer sees
        /// the change.
        /// </summary>
        [StorableProperty]
        public bool IsArchived
        {
            get
            {
                return _isArchived;
            }
            set
            {
                SetPropertyField(ref _isArchived, value, nameof(IsArchived));
            }
        }

        /// <summary>
        /// Stored reason text for archiving, set through SetPropertyField like IsArchived.
        /// </summary>
        [StorableProperty]
        public string ArchivedReason
        {
            get
            {
                return _archivedReason;
            }
            set
            {
                SetPropertyField(ref _archivedReason, value, nameof(ArchivedReason));
            }
        }

        /// <summary>
        /// Own stock before broken or offset items are subtracted. A mass article or a non-offset
        /// container returns Amount without removing the offset. Instance-managed articles apply
        /// the optional warehouse and storage-place filters and the key-date window, then count
        /// non-external, non-archived instances, including broken ones.
        /// </summary>
        public decimal CountOwn
        {
            get
            {
                var result = default(decimal);
                if (ManagementType == ArticleManagementType.MassArticle || (ArticleVariation == ArticleVariation.Container && !IsOffsetContainer))
                    result = Amount;
                else if (ArticleInstances != null)
                {
                    IEnumerable<ArticleInstance> iterableArticleInstances = ArticleInstances;
                    if (CountFilterWarehouse != null)
                        iterableArticleInstances = iterableArticleInstances.Where(ai => ai.Warehouse == CountFilterWarehouse);
                    if (CountFilterWarehouseStoragePlace != null)
                        iterableArticleInstances = iterableArticleInstances.Where(ai => ai.WarehouseStoragePlace == CountFilterWarehouseStoragePlace);
                    iterableArticleInstances = iterableArticleInstances.Where(article => article.FirstAvailableDay <= CountKeyDateStart && article.LastAvailableDay >= CountKeyDateEnd);
                    result = iterableArticleInstances.Count(article => !article.IsExternal && !article.IsArchived);
                }
                // Stockless articles report decimal.MaxValue whatever was counted above.
                if (ArticleType == ArticleType.Stockless)
                    result = decimal.MaxValue;
                return result;
            }
        }

        /// <summary>
        /// Like CountOwn, except that the first branch subtracts OffsetAmount. The instance count
        /// excludes archived, broken and offset-part instances, but not external ones.
        /// </summary>
        public decimal CountUsable
        {
            get
            {
                var result = default(decimal);
                if (ManagementType == ArticleManagementType.MassArticle || (ArticleVariation == ArticleVariation.Container && !IsOffsetContainer))
                    result = Amount - OffsetAmount;
                else if (ArticleInstances != null)
                {
                    IEnumerable<ArticleInstance> iterableArticleInstances = ArticleInstances;
                    if (CountFilterWarehouse != null)
                        iterableArticleInstances = iterableArticleInstances.Where(ai => ai.Warehouse == CountFilterWarehouse);
                    if (CountFilterWarehouseStoragePlace != null)
                        iterableArticleInstances = iterableArticleInstances.Where(ai => ai.WarehouseStoragePlace == CountFilterWarehouseStoragePlace);
                    iterableArticleInstances = iterableArticleInstances.Where(article => article.FirstAvailableDay <= CountKeyDateStart && article.LastAvailableDay >= CountKeyDateEnd);
                    result = iterableArticleInstances.Count(article => !article.IsArchived && !article.IsBroken && !article.IsOffsetPart);
                    
                }
                if (ArticleType == ArticleType.Stockless)
                    result = decimal.MaxValue;
                return result;
            }
        }

        /// <summary>
        /// Shows CountOwn with default decimal formatting rather than "N2", and an empty string for
        /// stockless articles.
        /// </summary>
        public string CountOwnColumn
        {
            get
            {
                var result = string.Empty;
                if (ArticleType != ArticleType.Stockless)
                {
                    result = CountOwn.ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Shows CountUsable as text, or an empty string for stockless articles.
        /// </summary>
        public string CountUsableColumn
        {
            get
            {
                var result = string.Empty;
                if (ArticleType != ArticleType.Stockless)
                {
                    result = CountUsable.ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Counts temporary instances available across the key-date window, archived ones included.
        /// Mass articles and non-offset containers always give 0, and stockless articles give
        /// int.MaxValue.
        /// </summary>
        public int CountTemporary
        {
            get
            {
                var result = default(int);

                if (ManagementType == ArticleManagementType.MassArticle || (ArticleVariation == ArticleVariation.Container && !IsOffsetContainer))
                    result = 0;
                else if (ArticleInstances != null)
                    result = ArticleInstances.Count(article => article.FirstAvailableDay <= CountKeyDateStart && article.LastAvailableDay >= CountKeyDateEnd && article.IsTemporary);
                if (ArticleType == ArticleType.Stockless)
                    result = int.MaxValue;
                return result;
            }
        }

        /// <summary>
        /// Text form of CountTemporary, empty for stockless articles so int.MaxValue is never
        /// shown.
        /// </summary>
        public string CountTemporaryColumn
        {
            get
            {
                var result = string.Empty;
                if (ArticleType != ArticleType.Stockless)
                {
                    result = CountTemporary.ToString();
                }
                return result;
            }
        }

        /// <summary>
        /// Incoming stock. A mass article reads ComingQuantity, and a non-offset container gives 0.
        /// Instance-managed articles count instances that are neither available nor confirmed,
        /// without applying the key-date window. Stockless articles return decimal.MaxValue.
        /// </summary>
        public decimal CountComing
        {
            get
            {
                var result = default(decimal);
                if (ManagementType == ArticleManagementType.MassArticle)
                    result = ComingQuantity;
                else if (ArticleVariation == ArticleVariation.Container && !IsOffsetContainer)
                    result = default;
                else if (ArticleInstances != null)
                    result = ArticleInstances.Count(article => article.IsAvailable == false && article.IsConfirmed == false);
                if (ArticleType == ArticleType.Stockless)
                    result = decimal.MaxValue;
                return result;
            }
        }



    }
}
