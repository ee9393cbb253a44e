/*
 * Builds a position's display values: text for the current UI language, grid column strings, print
 * info blocks, and the quantity and amount fields they read. Every translated accessor goes
 * through TranslationController with CurrentUILanguage. The getters return null when that language
 * has no entry, and the setters fetch or add one before writing. Most column getters share one
 * order of checks: SubTotal, Text and Wrap rows are blank, Line rows show LINE_COLUMN_CONTENT, and
 * the rest format a value, usually with N2. The stock columns first blank amount-limited children
 * ignored for dispo, and show a not-checked notice when no checkup data exists. Two static helpers
 * compute a missing count and read a charged amount through a stored procedure.
 */
using DatabaseApi.Adapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using System.Xml.Serialization;
using IxriNo.Core.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using System.ComponentModel;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Position : StorableBase, IOrderable, ISimpleHighlightable
    {
        /// <summary>
        /// Shows a unit short name only for Article, SupplyArticle and Service positions. It takes
        /// SecondaryUnit when UseSecondaryUnit is set and Unit otherwise, and a missing unit object
        /// gives an empty string rather than null. Line positions get LINE_COLUMN_CONTENT, and
        /// every other type keeps the empty string set at the start.
        /// </summary>
        public string UnitColumn
        {
            get
            {
                string ret = string.Empty;
                if (PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service))
                {
                    if (UseSecondaryUnit)
                    {
                        ret = SecondaryUnit != null ? SecondaryUnit.ShortName : string.Empty;
                    }
                    else
                    {
                        ret = Unit != null ? Unit.ShortName : string.Empty;
                    }
                }
                else if (PositionType == PositionType.Line) 
                {
                    ret = LINE_COLUMN_CONTENT;
                }

                return ret;
            }
        }
        

        /// <summary>
        /// Reads and writes the formatted text of the translation for
        /// TranslationController.CurrentUILanguage. DownPayment and ProjectFee positions keep this
        /// text in FormattedNameTranslated, so the getter and the setter both forward there for
        /// those two types.
        /// </summary>
        public string FormattedTextTranslated
        {
            get
            {
                if (PositionType.In(PositionType.DownPayment, PositionType.ProjectFee))
                {
                    return FormattedNameTranslated;
                }
                // A language without an entry can give no translation here. The null-conditional
                // access below then makes the getter return null instead of throwing.
                var posText = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                
                var ret = posText?.FormattedText;
                // Placeholders are replaced only when there is text and an owning Process, because
                // ReplacePlaceholders takes the process along with DataCollection.CurrentInstance.
                // Without a process the raw text is returned. The setter stores the raw value, so
                // reading it back after a set can differ from what was written once placeholders
                // are replaced.
                if (!string.IsNullOrEmpty(ret) && Process != null)
                {
                    ret = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, Process, ret);
                }
                return ret;
            }
            set
            {
                if (PositionType.In(PositionType.DownPayment, PositionType.ProjectFee))
                {
                    FormattedNameTranslated = value;
                    return;
                }

                // Unlike the getter, the setter uses GetOrAddTranslation and dereferences its
                // result directly. Writing for a language with no entry therefore depends on that
                // call supplying one.
                var posText = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                posText.FormattedText = value;
            }
        }

        /// <summary>
        /// Uses the same lookup as FormattedTextTranslated but skips ReplacePlaceholders, so the
        /// stored text comes back with its placeholders intact. The DownPayment and ProjectFee
        /// redirect still applies.
        /// </summary>
        public string FormattedTextTranslatedNotReplaced
        {
            get
            {
                if (PositionType.In(PositionType.DownPayment, PositionType.ProjectFee))
                {
                    return FormattedNameTranslated;
                }
                var posText = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);

                return posText?.FormattedText;
            }
        }

        /// <summary>
        /// The Info, Info2 and Info3 accessors and their Formatted variants below all follow one
        /// pattern. The getter reads the current UI language entry and gives null when there is
        /// none, and the setter fetches or adds that entry and writes one field. None of them
        /// replace placeholders or redirect by position type.
        /// </summary>
        public string InfoTranslated
        {
            get
            {
                var posText = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return posText?.Info;
            }
            set
            {
                var posText = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                posText.Info = value;
            }
        }

        public string FormattedInfoTranslated
        {
            get
            {
                var posText = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return posText?.FormattedInfo;
            }
            set
            {
                var posText = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                posText.FormattedInfo = value;
            }
        }

        public string Info2Translated
        {
            get
            {
                var posText = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return posText?.Info2;
            }
            set
            {
                var posText = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                posText.Info2 = value;
            }
        }

        public string FormattedInfo2Translated
        {
            get
            {
                var posText = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return posText?.FormattedInfo2;
            }
            set
            {
                var posText = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                posText.FormattedInfo2 = value;
            }
        }

        public string Info3Translated
        {
            get
            {
                var posText = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return posText?.Info3;
            }
            set
            {
                var posText = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                posText.Info3 = value;
            }
        }

        public string FormattedInfo3Translated
        {
            get
            {
                var posText = TranslationController.GetTranslation(Translations, TranslationController.CurrentUILanguage);
                return posText?.FormattedInfo3;
            }
            set
            {
                var posText = TranslationController.GetOrAddTranslation(Translations, TranslationController.CurrentUILanguage);
                posText.FormattedInfo3 = value;
            }
        }

        /// <summary>
        /// Derived from IsCheckedTechnically: true only while it equals ReleaseStatus.ChangeOffer,
        /// and false for any other status.
        /// </summary>
        public Boolean CheckedTechnicallyChangeOffer
        {
            get
            {
                bool result = false;
                if (this.IsCheckedTechnically == ReleaseStatus.ChangeOffer)
                {
                    result = true;
                }
                return result;
            }
            set
            {

            }
        }

        /// <summary>
        /// A position counts as hidden when it is not charged. Child positions, marked by a
        /// non-empty ParentPositionHashcode or ReferenceParentPositionHashcode, are shown anyway
        /// when the print helper entry ContainerChildrenVisibility is true. When that entry is
        /// false or absent, they follow the same IsCharged rule as any other position.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                if (!string.IsNullOrEmpty(ParentPositionHashcode) || !string.IsNullOrEmpty(ReferenceParentPositionHashcode))
                {
                    if (_printHelpers.GetValueOrDefault("ContainerChildrenVisibility", false))
                    {
                    return false;
                }
                }
                return !IsCharged;
            }
        }

        public bool PricesAreHidden
        {
            get
            {
                return !ShowPrices;
            }
        }

        public bool IsHiddenOnPacklist
        {
            get
            {
                return !ShowOnPacklist;
            }
        }

        /// <summary>
        /// True for a visible position whose prices are suppressed, meaning ShowPrices is false and
        /// IsHidden is false. A hidden position gives false whatever ShowPrices holds.
        /// </summary>
        public bool PricesAreHiddenAndPositionIsNotHidden
        {
            get 
            { 
                if (PricesAreHidden && !IsHidden) 
                { 
                    return true; 
                } 
                else 
                { 
                    return false; 
                } 
            }
        }

        /// <summary>
        /// Holds an earlier charged amount that ChargedAmountDeltaColumn subtracts from
        /// ChargedAmount. It is written through SetPropertyField under its property name, like the
        /// other backed values in this class.
        /// </summary>
        private decimal _chargedAmountBefore;
        public decimal ChargedAmountBefore       
        {
            get
            {
                return _chargedAmountBefore;
            }
            set
            {
                SetPropertyField(ref _chargedAmountBefore, value, "ChargedAmountBefore");
            }
        }
        public decimal? ChargedAmountBefore2
        {
            get;
            set;
        }

        /// <summary>
        /// Grid text for ChargedAmount. SubTotal, Text and Wrap rows are blank, Line rows show
        /// LINE_COLUMN_CONTENT, and all others format with N2. N2 follows the current culture, so
        /// 1234.5 shows as 1,234.50 under an English culture. The Before and Delta columns below
        /// branch the same way.
        /// </summary>
        public string ChargedAmountColumn
        {
            get
            {
                if (PositionType == PositionType.SubTotal || PositionType == PositionType.Text || PositionType == PositionType.Wrap)
                {
                    return string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    return LINE_COLUMN_CONTENT;
                }
                else
                {
                    return ChargedAmount.ToString("N2");
                }
            }
            set
            {

            }
        }

        public string ChargedAmountBeforeColumn
        {
            get
            {
                if (PositionType == PositionType.SubTotal || PositionType == PositionType.Text || PositionType == PositionType.Wrap)
                {
                    return string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    return LINE_COLUMN_CONTENT;
                }
                else
                {
                    return ChargedAmountBefore.ToString("N2");
                }
            }
            set
            {

            }
        }

        public string ChargedAmountDeltaColumn
        {
            get
            {
                if (PositionType == PositionType.SubTotal || PositionType == PositionType.Text || PositionType == PositionType.Wrap)
                {
                    return string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    return LINE_COLUMN_CONTENT;
                }
                else
                {

                    // Positive when the charge grew: ChargedAmount 12 against ChargedAmountBefore
                    // 10 gives 2.00, while a drop from 10 to 7 gives -3.00.
                    return (ChargedAmount - ChargedAmountBefore).ToString("N2");
                }
            }
            set
            {

            }
        }


        public bool HasOffer
        {
            get
            {
                // Any non-empty FileSystemOfferPath counts as having an offer. The path is not
                // checked for an existing file.
                return !string.IsNullOrEmpty(FileSystemOfferPath);
            }
            set
            {

            }
        }

        /// <summary>
        /// CountSelected is stored in a plain field without SetPropertyField. CountSelectedBinding
        /// exposes the same field as text for binding.
        /// </summary>
        private float _countSelected;
        public float CountSelected
        {
            get
            {
                return _countSelected;
            }
            set
            {
                _countSelected = value;
            }
        }

        public string CountSelectedBinding
        {
            get
            {
                return CountSelected.ToString();
            }
            set
            {
                // float.TryParse writes 0 to its out argument when parsing fails. An unparsable
                // entry such as "abc" therefore resets CountSelected to 0 instead of keeping the
                // previous value. Parsing follows the current culture.
                float.TryParse(value, out _countSelected);
            }
        }

        /// <summary>
        /// ReservedQuantity, DeliveredQuantity and BilledQuantity are integer counts, each written
        /// through SetPropertyField with its own property name.
        /// </summary>
        int _reservedQuantity;
        public int ReservedQuantity
        {
            get
            {
                return _reservedQuantity;
            }
            set
            {
                SetPropertyField(ref _reservedQuantity, value, "ReservedQuantity");
            }
        }

        int _deliveredQuantity;
        public int DeliveredQuantity
        {
            get
            {
                return _deliveredQuantity;
            }
            set
            {
                SetPropertyField(ref _deliveredQuantity, value, "DeliveredQuantity");
            }
        }

        int _billedQuantity;
        public int BilledQuantity
        {
            get
            {
                return _billedQuantity;
            }
            set
            {
                SetPropertyField(ref _billedQuantity, value, "BilledQuantity");
            }
        }

        /// <summary>
        /// Number of article entries attached to the position, or 0 when Articles is null.
        /// </summary>
        public int Amount
        {
            get
            {
                var ret = 0;
                if (Articles != null)
                {
                    ret = Articles.Count;
                }
                return ret;
            }
        }

        public decimal NotAssignedAmount
        {
            get
            {
                // Units still waiting for an article: ChargedAmount minus DroppedAmount minus the
                // number of Articles, clamped at 0. For example, charged 10, dropped 2 and 5
                // articles gives 3, and 12 articles gives a raw -4 that becomes 0. When Articles
                // is null, the lifted subtraction gives null, which ?? turns into 0, so that
                // position reports nothing outstanding.
                return Math.Max(0, (ChargedAmount - DroppedAmount - Articles?.Count) ?? 0);
            }
        }

        public string NotAssignedAmountColumn
        {
            get
            {
                // Blank for structural rows and for articles whose summary uses
                // ArticleManagementType.NoManagement. This check runs before the Line test, so a
                // Line that has such a summary also stays blank.
                if (PositionType == PositionType.SubTotal || PositionType == PositionType.Text || PositionType == PositionType.Wrap || ArticleSummary != null && ArticleSummary.ManagementType == ArticleManagementType.NoManagement)
                {
                    return string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    return LINE_COLUMN_CONTENT;
                }
                else
                {
                    return NotAssignedAmount.ToString("N2");
                }
            }
            set
            {

            }
        }

        /// <summary>
        /// Traffic-light status for assignment. Blueprint containers are Gray whatever their
        /// amounts. Otherwise nothing outstanding is Green, an outstanding count equal to
        /// ChargedAmount is Red, and anything in between is Yellow. For example, charged 10 with 4
        /// articles and nothing dropped leaves 6, which is Yellow. A charge of 0 reaches the Green
        /// test first.
        /// </summary>
        public StatusColor FullyAssignedColumn
        {
            get
            {
                if (ArticleSummary?.ArticleVariation == ArticleVariation.Container)
                {
                    if (ArticleSummary?.IsBlueprintContainer ?? false)
                    {
                        return StatusColor.Gray;
                    }
                }
                var val = NotAssignedAmount;
                if (val == 0) 
                {
                    return StatusColor.Green;
                }
                else if (val == ChargedAmount)
                {
                    return StatusColor.Red;
                }
                else
                {
                    return StatusColor.Yellow;
                }
            }
        }

        public int ExternalAmount
        {
            get
            {
              // Counts attached entries whose Article is present and flagged IsExternal. Entries
              // without an Article are left out.
              return Articles.Count(a => { return a.Article != null && a.Article.IsExternal; });
            }
        }

        decimal _orderedQuantity;
        public decimal OrderedQuantity
        {
            get
            {
                return _orderedQuantity;
            }
            set
            {
                SetPropertyField(ref _orderedQuantity, value, "OrderedQuantity");
            }
        }

        public bool IsOrderedOrInquired
        {
            get
            {
                // True once anything has been ordered or inquired, that is, when either quantity
                // is above 0.
                return OrderedQuantity > 0 || InquiredQuantity > 0;
            }
        }

        /// <summary>
        /// Charged amount minus DisposedQuantity minus OrderedQuantity, formatted with the default
        /// ToString and not clamped, so it can go negative. With 10 charged and 3 disposed, 4
        /// ordered gives 3, while 9 ordered gives -2.
        /// </summary>
        public string MissingQuantity
        {
            get
            {
                return (ChargedAmount - DisposedQuantity - OrderedQuantity).ToString();
            }
            set
            {

            }
        }

        decimal _inquiredQuantity;
        public decimal InquiredQuantity
        {
            get
            {
                return _inquiredQuantity;
            }
            set
            {
                SetPropertyField(ref _inquiredQuantity, value, "InquiredQuantity");
            }
        }

        decimal _connectedCost;
        [StorableProperty(ColumnOverrideName = "ConnectedCostPrecalculated")]
        public decimal ConnectedCost
        {
            get
            {
                return _connectedCost;
            }
            set
            {
                SetPropertyField(ref _connectedCost, value, "ConnectedCost");
            }
        }

        public string AllConnectedOrderDatesColumn
        {
            get
            {
                if(AllConnectedOrderDates != null)
                {
                    // Null dates are skipped, and the rest are joined with a comma and a space in
                    // short date form, which follows the current culture. An empty or all-null
                    // list gives an empty string.
                    return string.Join(", ", AllConnectedOrderDates.Where(d => d.HasValue).Select(d => d.Value.ToShortDateString()));
                }
                return string.Empty;
            }
        }


        public string ExternalAmountColumn
        {
            get
            {
                if (PositionType == PositionType.SubTotal || PositionType == PositionType.Text || PositionType == PositionType.Wrap || ArticleSummary != null && ArticleSummary.ManagementType == ArticleManagementType.NoManagement)
                {
                    return string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    return LINE_COLUMN_CONTENT;
                }
                else
                {
                    return ExternalAmount.ToString("N2");
                }
            }
            set
            {

            }
        }

        public string LastCheckupColumn
        {
            get
            {
                var ret = string.Empty;
                // The NoManagement exemption leaves containers out, so a container whose summary
                // is NoManagement still shows its last checkup. Without a LastCheckup this column
                // stays empty and shows no notice.
                if (PositionType == PositionType.SubTotal || PositionType == PositionType.Text || PositionType == PositionType.Wrap || (ArticleSummary != null && ArticleSummary.ManagementType == ArticleManagementType.NoManagement && ArticleSummary.ArticleVariation != ArticleVariation.Container))
                {
                    ret = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    ret = LINE_COLUMN_CONTENT;
                }
                else if (LastCheckup.HasValue)
                {
                    ret = LastCheckup.Value.ToString(Configuration.DateFormat.DateFormat);
                }
                return ret;
            }
        }

        /// <summary>
        /// True only for container articles flagged IsOffsetContainer. Positions without an
        /// ArticleSummary are never parents here.
        /// </summary>
        public bool IsAmountLimitedContainerParent
        {
            get
            {
                var ret = false;
                if (ArticleSummary != null && ArticleSummary.ArticleVariation == ArticleVariation.Container && ArticleSummary.IsOffsetContainer)
                {
                    ret = true;
                }
                return ret;
            }
        }

        /// <summary>
        /// Persisted flag that marks a position inside an amount-limited container. Together with
        /// IgnoreForDispo, it blanks the stock columns below.
        /// </summary>
        [StorableProperty]
        public bool IsAmountLimitedContainerChild
        {
            get
            {
                return _isAmountLimitedContainerChild;
            }
            set
            {
                SetPropertyField(ref _isAmountLimitedContainerChild, value, "IsAmountLimitedContainerChild");
            }
        }

        decimal _totalAmountCount;
        public decimal TotalAmountCount
        {
            get
            {
                return _totalAmountCount;
            }
            set
            {
                SetPropertyField(ref _totalAmountCount, value, "TotalAmountCount");
            }
        }

        public string TotalAmountCountColumn
        {
            get
            {
                
                var ret = string.Empty;
                // The Total, Available, Booked and Reserved stock columns all check this pair
                // first. An amount-limited child ignored for dispo is therefore blank even if it
                // is a Line or has checkup data.
                if (IsAmountLimitedContainerChild && IgnoreForDispo)
                {
                    ret = string.Empty;
                }
                else if (PositionType == PositionType.SubTotal || PositionType == PositionType.Text || PositionType == PositionType.Wrap || (ArticleSummary != null && ArticleSummary.ManagementType == ArticleManagementType.NoManagement && ArticleSummary.ArticleVariation != ArticleVariation.Container))
                {
                    ret = string.Empty;
                }
                else if (PositionType == PositionType.Line) 
                {
                    ret = LINE_COLUMN_CONTENT;
                }
                else if (LastCheckup.HasValue && ArticleSummary != null)
                {
                    ret = TotalAmountCount.ToString("N2");
                }
                else
                {
                    ret = Configuration.TranslationCollection.GetTranslation("InfoNoticeNotChecked");
                }
                return ret;
            }
        }

        decimal _AvailableAmountCount;
        public decimal AvailableAmountCount
        {
            get
            {
                return _AvailableAmountCount;
            }
            set
            {
                SetPropertyField(ref _AvailableAmountCount, value, "AvailableAmountCount");
            }
        }

        /// <summary>
        /// Branches exactly like TotalAmountCountColumn but formats AvailableAmountCount.
        /// </summary>
        public string AvailableAmountCountColumn
        {
            get
            {
                var ret = string.Empty;
                if(IsAmountLimitedContainerChild && IgnoreForDispo)
                {
                    ret = string.Empty;
                }
                else if (PositionType == PositionType.SubTotal || PositionType == PositionType.Text || PositionType == PositionType.Wrap || (ArticleSummary != null && ArticleSummary.ManagementType == ArticleManagementType.NoManagement && ArticleSummary.ArticleVariation != ArticleVariation.Container))
                {
                    ret = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    ret = LINE_COLUMN_CONTENT;
                }
                else if (LastCheckup.HasValue && ArticleSummary != null)
                {
                    ret = AvailableAmountCount.ToString("N2");
                }
                else
                {
                    ret = Configuration.TranslationCollection.GetTranslation("InfoNoticeNotChecked");
                }
                return ret;
            }
        }


        decimal _bookedAmountCount;
        public decimal BookedAmountCount
        {
            get
            {
                return _bookedAmountCount;
            }
            set
            {
                SetPropertyField(ref _bookedAmountCount, value, "BookedAmountCount");
            }
        }

        /// <summary>
        /// Branches exactly like TotalAmountCountColumn but formats BookedAmountCount.
        /// </summary>
        public string BookedAmountCountColumn
        {
            get
            {
                var ret = string.Empty;
                if (IsAmountLimitedContainerChild && IgnoreForDispo)
                {
                    ret = string.Empty;
                }
                else if (PositionType == PositionType.SubTotal || PositionType == PositionType.Text || PositionType == PositionType.Wrap || (ArticleSummary != null && ArticleSummary.ManagementType == ArticleManagementType.NoManagement && ArticleSummary.ArticleVariation != ArticleVariation.Container))
                {
                    ret = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    ret = LINE_COLUMN_CONTENT;
                }
                else if (LastCheckup.HasValue && ArticleSummary != null)
                {
                    ret = BookedAmountCount.ToString("N2");
                }
                else
                {
                    ret = Configuration.TranslationCollection.GetTranslation("InfoNoticeNotChecked");
                }
                return ret;
            }
        }

        decimal _reservedAmountCount;
        public decimal ReservedAmountCount
        {
            get
            {
                return _reservedAmountCount;
            }
            set
            {
                SetPropertyField(ref _reservedAmountCount, value, "ReservedAmountCount");
            }
        }

        public string ReservedAmountCountColumn
        {
            get
            {
                var ret = string.Empty;
                if (IsAmountLimitedContainerChild && IgnoreForDispo)
                {
                    ret = string.Empty;
                }
                else if (PositionType.In(PositionType.SubTotal, PositionType.Text, PositionType.Wrap) || (ArticleSummary != null && ArticleSummary.ManagementType == ArticleManagementType.NoManagement && ArticleSummary.ArticleVariation != ArticleVariation.Container))
                {
                    ret = string.Empty;
                }
                else if (PositionType == PositionType.Line)
                {
                    ret = LINE_COLUMN_CONTENT;
                }
                else if (LastCheckup.HasValue && ArticleSummary != null)
                {
                    ret = ReservedAmountCount.ToString("N2");
                }
                else
                {
                    ret = Configuration.TranslationCollection.GetTranslation("InfoNoticeNotChecked");
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns how many units are short for a line. Negative availability means stock is
        /// already booked on other lines; that overhang is counted as missing but capped at the
        /// charged amount. Examples: available -4, charged 10 gives 4; available -15, charged 10
        /// gives 10; available 3, charged 10 gives 7; available 0, charged 10 gives 10. Available
        /// at least the charged amount gives 0.
        /// </summary>
        public static decimal CalculateMissingAmountCount(decimal availableAmount, decimal bookedAmount, decimal chargedAmount)
        {
            //If availableamount from an article is negative, it is already booked on other positions, we need to save this number for further calculations
            //But if the overhang is larger than our charged amount, we need to cap the displayed overhang at the charged
            var numberMissing = decimal.Zero;
            if (availableAmount < decimal.Zero)
            {
                //Make the overbooked amount positive so our math works out. This will always just be a positive number and not exceed charged amount.
                numberMissing = availableAmount * -1;
                if (numberMissing > chargedAmount)
                {
                    numberMissing = chargedAmount;
                }
            }
            else if (availableAmount >= decimal.Zero && availableAmount < chargedAmount)
            {
                numberMissing = chargedAmount - availableAmount;
            }
            return numberMissing;
        }

        /// <summary>
        /// Reads a charged amount for a position and summary pair through the
        /// PUBLIC_POSITION_GET_BOOKED_CHARGED_AMOUNT stored procedure, with both hashcodes as
        /// parameters. The reading happens in the callback handed to QueueDbStoredProcCommand,
        /// which fills the captured ret.
        /// </summary>
        public static int GetChargedAmountInDatabase(Database client, string positionHashcode, string summaryHashcode)
        {
            var ret = 0;
            client.QueueDbStoredProcCommand("PUBLIC_POSITION_GET_BOOKED_CHARGED_AMOUNT", (command) => 
            {
                command.Parameters.Add(client.CreateParameter("@positionHashcode", positionHashcode));
                command.Parameters.Add(client.CreateParameter("@summaryHashcode", summaryHashcode));
                
                using (IDataReader reader = command.ExecuteReader())
                {
                    // Each row read overwrites ret, so with several rows the last one wins. If no
                    // row is read, ret keeps its starting 0.
                    while (reader.Read())
                    {
                        // The ChargedAmount column is read as a float and cast to int, which
                        // truncates toward zero: 2.7 becomes 2 and -2.7 becomes -2.
                        ret = (int)IxriNo.Core.Storing.Controller.ReaderConversion.ToFloat(reader, "ChargedAmount");
                    }
                }
            });
            return ret;
        }

        /// <summary>
        /// A first working day is shown only for rental, installation, manufacturing, absence and
        /// charter processes, using ShortDateFormat. Any other process type, a missing Process or a
        /// missing date gives an empty string. LastWorkingDayColumn applies the same rule to
        /// LastWorkingDay.
        /// </summary>
        public string FirstWorkingDayColumn
        {
            get
            {
                string ret = string.Empty;
                if (FirstWorkingDay.HasValue && Process != null)
                {
                    if (Process.ProcessType == ProcessType.RentalProcess || Process.ProcessType == ProcessType.InstallationProcess || Process.ProcessType == ProcessType.ManufacturingProcess || Process.ProcessType == ProcessType.AbsenceProcess || Process.ProcessType == ProcessType.CharterProcess)
                    {
                        ret = FirstWorkingDay.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                    }
                }
                return ret;
            }
        }

        public string LastWorkingDayColumn
        {
            get
            {
                var ret = string.Empty;
                if (LastWorkingDay.HasValue && Process != null)
                {
                    if (Process.ProcessType == ProcessType.RentalProcess || Process.ProcessType == ProcessType.InstallationProcess || Process.ProcessType == ProcessType.ManufacturingProcess || Process.ProcessType == ProcessType.AbsenceProcess || Process.ProcessType == ProcessType.CharterProcess)
                    {
                        ret = LastWorkingDay.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                    }
                }
                return ret;
            }
        }


        /// <summary>
        /// Unlike FirstWorkingDayColumn, this hourly crew variant ignores the process type. It
        /// formats with DateFormat taken from Configuration.Instance.
        /// </summary>
        public string FirstCrewWorkingDayHourlyColumn
        {
            get
            {
                if (FirstWorkingDay == null)
                {
                    return string.Empty;
                }
                return FirstWorkingDay.Value.ToString(Configuration.Instance.DateFormat.DateFormat);
            }
        }

        public string LastCrewWorkingDayHourlyColumn
        {
            get
            {
                if (LastWorkingDay == null)
                {
                    return string.Empty;
                }
                return LastWorkingDay.Value.ToString(Configuration.Instance.DateFormat.DateFormat);
            }
        }

        public string DayFactorOverrideValueColumn
        {
            get
            {
                // Here Line rows are blank along with the structural types instead of showing
                // LINE_COLUMN_CONTENT.
                if (this.PositionType == PositionType.SubTotal || this.PositionType == PositionType.Line || this.PositionType == PositionType.Text || this.PositionType == PositionType.Wrap)
                {
                    return string.Empty;
                }
                else
                {
                    return this.DayFactorOverrideValue.ToString("N2");
                }
            }
        }

        /// <summary>
        /// The position's own DeliveryDate wins, and InheritedDeliveryDate is used only when that
        /// is absent. If neither is set, the result is an empty string.
        /// </summary>
        public string DeliveryDateColumn
        {
            get
            {
                var ret = string.Empty;
                if (DeliveryDate.HasValue)
                {
                    ret = DeliveryDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                }
                else if (InheritedDeliveryDate.HasValue)
                {
                    ret = InheritedDeliveryDate.Value.ToString(Configuration.DateFormat.ShortDateFormat);
                }
                return ret;
            }
            set
            {

            }
        }
        public string ManufacturerInfoBlock
        {
            get
            {
                return Manufacturer;
            }
        }
        public string ManufacturerNameInfoBlock
        {
            get
            {
                return ManufacturerName;
            }
        }

        /// <summary>
        /// The info blocks join a translated label and a value with one space, for example the
        /// LabelArticleNumber text followed by ArticleNumber.
        /// </summary>
        public string ArticleNumberInfoBlock
        {
            get
            {
                return $"{Configuration.TranslationCollection.GetTranslation("LabelArticleNumber")} {ArticleNumber}";
            }
        }

        public string DayFactorInfoBlock
        {
            get
            {
                return $"{Configuration.TranslationCollection.GetTranslation("FormDayFactor")} {DayFactor.ToString("N2")}";
            }
        }

        /// <summary>
        /// The date range appears only when both FirstWorkingDay and LastWorkingDay are set.
        /// Otherwise the label is followed by a single space and nothing else.
        /// </summary>
        public string WorkingDaysInfoBlock
        {
            get
            {
                string wd = string.Empty;
                if (FirstWorkingDay.HasValue)
                {
                    if (LastWorkingDay.HasValue)
                    {
                        wd = $"{FirstWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat)} - {LastWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat)}";
                    }
                }
                return $"{Configuration.TranslationCollection.GetTranslation("FormWorkingDays")} {wd}";
            }
        }

        public string DifferentWorkingDaysInfoBlock
        {
            get
            {
                // Starts from the DifferentWorkingDaysNoDifferences text. It switches to the
                // position's date range only when the process and the position both have
                // WorkingDays lists, both dates are set, and WorkingDayController finds the two
                // lists not identical.
                string wd = Configuration.TranslationCollection.GetTranslation("DifferentWorkingDaysNoDifferences");
                if (Process != null && Process.WorkingDays != null && WorkingDays != null)
                {
                    if (FirstWorkingDay.HasValue)
                    {
                        if (LastWorkingDay.HasValue)
                        {
                            if (!WorkingDayController.WorkingDaysListIdentical(Process.WorkingDays, WorkingDays))
                            {
                                wd = $"{FirstWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat)} - {LastWorkingDay.Value.ToString(Configuration.DateFormat.DateFormat)}";
                            }
                        }
                    }
                }
                return $"{Configuration.TranslationCollection.GetTranslation("FormDifferentWorkingDays")} {wd}";
            }
        }

        public string PerformancePeriodInfoBlock
        {
            get
            {
                return $"{Configuration.TranslationCollection.GetTranslation("FormPerformancePeriod")} {PerformancePeriod}";
            }
        }

        public string SerialsInfoBlock
        {
            get 
            {
                string sn = SerialsPrecalculated;
                // Unlike the other info blocks, this one gives an empty string without its label
                // when SerialsPrecalculated is null or empty, so no bare FormSerials caption
                // appears.
                if (string.IsNullOrEmpty(sn))
                {
                    return "";
                }
                return $"{Configuration.TranslationCollection.GetTranslation("FormSerials")} {sn}"; 
            }
        }

    }
}
