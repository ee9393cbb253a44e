/*
 * Builds the text a position shows in exports and tooltips, and holds the static money and
 * amount-validation helpers used for positions. FormattedInfoBlock assembles the name plus
 * optional detail blocks, either by joining the preformatted parts or by writing an RTF table-cell
 * fragment whose colours, font sizes and indents come from PositionExportSettings. Each detail
 * part is shown only if its visibility flag is set, where an entry in _printHelpers overrides the
 * stored Visibility property of the same name. The tax, net and gross helpers share one rule: only
 * charged, non-optional positions yield a nonzero amount, and a "GROSS" price presentation means
 * the incoming subtotal already contains the tax.
 */
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DatabaseApi.Adapter;
using Database = DatabaseApi.Adapter.Database;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Position : StorableBase, IStorable, IExportable, IOrderable, ISimpleHighlightable
    {
        #region properties
        /// <summary>
        /// Looks the translation up once and caches it in the backing field; an empty or null
        /// translation is not cached, so it is looked up again on every read.
        /// </summary>
        public string ToolTipPlanningPositionChild
        {
            get
            {
                if (String.IsNullOrEmpty(_toolTipPlanningPositionChild))
                    _toolTipPlanningPositionChild = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ToolTipPlanningPositionChild");
                return _toolTipPlanningPositionChild;
            }
        }

        /// <summary>
        /// Same lazy lookup and caching as the child tooltip, but for the "ToolTipPlanningPosition"
        /// translation key.
        /// </summary>
        public string ToolTipPlanningPosition
        {
            get
            {
                if (String.IsNullOrEmpty(_toolTipPlanningPosition))
                    _toolTipPlanningPosition = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ToolTipPlanningPosition");
                return _toolTipPlanningPosition;
            }
        }
        
        #region TempProperties
        /// <summary>
        /// True for a position with a parent or reference parent hash, unless it is an optional
        /// reference child. A position with only a reference parent that is an optional reference
        /// child is therefore neither a container child nor a main position.
        /// </summary>
        public bool IsContainerChild => (!string.IsNullOrEmpty(this.ParentPositionHashcode) || !string.IsNullOrEmpty(this.ReferenceParentPositionHashcode)) && !this.IsOptionalReferenceChild;
        /// <summary>
        /// Main means no parent and no reference parent hash; IsOptionalReferenceChild plays no
        /// part here.
        /// </summary>
        public bool IsMainPosition => string.IsNullOrEmpty(this.ParentPositionHashcode) && string.IsNullOrEmpty(this.ReferenceParentPositionHashcode);
        /// <summary>
        /// Depends only on the planning parent hash and is independent of the container and
        /// reference parent checks above.
        /// </summary>
        public bool IsPlanningPositionChild => !String.IsNullOrEmpty(ParentPlanningPositionHashcode);

        public string FormattedInfoBlock
        {
            get
            {
                // An empty dictionary makes every lookup below fall back to the stored visibility
                // property, so a missing override table behaves like having no overrides.
                if (_printHelpers == null)
                    _printHelpers = new Dictionary<string, bool>();

                StringBuilder builder = new StringBuilder();

                // The plain, detailed output is used for any type other than Article, Service or
                // ProjectFee, when no export settings exist, or when the style is Detailed; only
                // in the else branch are the settings guaranteed non-null.
                if (!PositionType.In(PositionType.Article, PositionType.Service, PositionType.ProjectFee) ||
                    this.PositionExportSettings == null ||
                    this.PositionExportSettings.PositionFormattingStyle == PositionFormattingStyle.Detailed)
                {
                    builder.Append(FormattedNameTranslated);
                    // Each check takes the dictionary entry as an override and otherwise the
                    // property; for the text-backed flags the property itself is already false
                    // when its text is empty.
                    if (_printHelpers.GetValueOrDefault("ManufacturerVisibility", ManufacturerVisibility))
                        builder.Append(FormattedManufacturerInfoBlock);
                    if (_printHelpers.GetValueOrDefault("ManufacturerNameVisibility", ManufacturerNameVisibility))
                        builder.Append(FormattedManufacturerNameInfoBlock);
                    if (_printHelpers.GetValueOrDefault("ArticleNumberVisibility", ArticleNumberVisibility))
                        builder.Append(FormattedArticleNumberInfoBlock);
                    if (_printHelpers.GetValueOrDefault("InfoVisibility", InfoVisibility))
                        builder.Append(FormattedInfoTranslated);
                    if (_printHelpers.GetValueOrDefault("Info2Visibility", Info2Visibility))
                        builder.Append(FormattedInfo2Translated);
                    if (_printHelpers.GetValueOrDefault("Info3Visibility", Info3Visibility))
                        builder.Append(FormattedInfo3Translated);
                    if (_printHelpers.GetValueOrDefault("CommentVisibility", CommentVisibility))
                        builder.Append(FormattedComment);
                    if (_printHelpers.GetValueOrDefault("Comment2Visibility", Comment2Visibility))
                        builder.Append(FormattedComment2);
                    if (_printHelpers.GetValueOrDefault("PerformancePeriodVisibility", PerformancePeriodVisibility))
                        builder.Append(FormattedPerformancePeriodInfoBlock);
                    if (_printHelpers.GetValueOrDefault("DayFactorVisibility", DayFactorVisibility))
                        builder.Append(FormattedDayFactorInfoBlock);
                    if (_printHelpers.GetValueOrDefault("WorkingDaysVisibility", WorkingDaysVisibility))
                        builder.Append(FormattedWorkingDaysInfoBlock);
                    if (_printHelpers.GetValueOrDefault("DifferentWorkingDaysVisibility", DifferentWorkingDaysVisibility))
                        builder.Append(FormattedDifferentWorkingDaysInfoBlock);
                    if (_printHelpers.GetValueOrDefault("SerialsVisibility", SerialsVisibility))
                        builder.Append(FormattedSerialsInfoBlock);
                    if (_printHelpers.GetValueOrDefault("DiscountVisibility", DiscountVisibility))
                        builder.Append(FormattedDiscountInfoBlock);
                    if (_printHelpers.GetValueOrDefault("DayFactorDiscountVisibility", DayFactorDiscountVisibility))
                        builder.Append(FormattedDayFactorDiscountInfoBlock);
                    if (_printHelpers.GetValueOrDefault("ProjectNumberVisibility", ProjectNumberVisibility))
                        builder.Append(FormattedProjectNumberInfoBlock);
                    if (_printHelpers.GetValueOrDefault("DynamicUnitVisibility", DynamicUnitVisibility))
                        builder.Append(FormattedDynamicUnitInfoBlock);
                }
                else
                {
                    // Only the Table style writes anything in this branch; any other style leaves
                    // the builder empty and the property returns an empty string.
                    if (this.PositionExportSettings.PositionFormattingStyle == PositionFormattingStyle.Table)
                    {
                        // Child settings apply to container children and to every reference child,
                        // including optional reference children that IsContainerChild excludes.
                        TextSettings titleSettings = this.IsContainerChild || !string.IsNullOrEmpty(this.ReferenceParentPositionHashcode)
                                                         ? this.PositionExportSettings.ChildTitleSettings
                                                         : this.PositionExportSettings.TitleSettings;
                        TextSettings contentSettings = this.IsContainerChild || !string.IsNullOrEmpty(this.ReferenceParentPositionHashcode)
                                                           ? this.PositionExportSettings.ChildContentSettings
                                                           : this.PositionExportSettings.ContentSettings;
                        
                        // Remembered so the info paragraph below can be indented one more step
                        // when the title was indented.
                        bool indented = false;
                        // \nowidctlpar switches off widow and orphan control for this paragraph.
                        builder.Append(@"\nowidctlpar");

                        // && binds tighter than ||, so container children are indented only with
                        // IndentContainerChildren and when not an optional reference child, while
                        // reference children are indented whenever IndentReferenceArticles is set.
                        if (!string.IsNullOrEmpty(this.ParentPositionHashcode) && this.PositionExportSettings.IndentContainerChildren && !this.IsOptionalReferenceChild ||
                            !string.IsNullOrEmpty(this.ReferenceParentPositionHashcode) && this.PositionExportSettings.IndentReferenceArticles)
                        {
                            builder.Append(@"\li");
                            // \li takes the left indent in twips; for example a depth of 2 and an
                            // IndentationWidth of 300 give \li600.
                            builder.Append(this.GetIndentationDepth() * this.PositionExportSettings.IndentationWidth);
                            indented = true;
                        }

                        if (titleSettings.IsBold)
                            builder.Append(@"\b ");
                        // Writes a colour table whose leading semicolon leaves entry 0 as the
                        // automatic colour, so \cf1 below selects the title colour and \cf2 the
                        // content colour.
                        builder.Append(@"{\colortbl;\red" + titleSettings.FontColor.R + @"\green" + titleSettings.FontColor.G + @"\blue" +
                                       titleSettings.FontColor.B + @";\red" + contentSettings.FontColor.R + @"\green" + contentSettings.FontColor.G + @"\blue" +
                                       contentSettings.FontColor.B + @";}");

                        // RTF font sizes are in half-points; the cast to int happens before
                        // doubling, so a FontSize of 10.5 becomes 10 and is written as \fs20.
                        builder.Append(@"\cf1\fs" + ((int)titleSettings.FontSize * 2));
                        builder.Append(" ");
                        // The translated name is escaped for RTF and ended with \line so the info
                        // lines start on a new line within the cell.
                        builder.Append(ExportFileController.GetRtfUnicodeEscapedString(this.NameTranslated, true) + @" \line");
                        // Closes bold after the title, so the content is bold only if its own
                        // settings ask for it.
                        if (titleSettings.IsBold)
                            builder.Append(@" \b0");

                        // The flag is passed by ref as the "first" argument and stays true until
                        // some part is written, so separators go only between parts and the
                        // content paragraph is skipped when nothing is visible.
                        bool isInfoBlockEmpty = true;
                        StringBuilder tmpInfoBuilder = new StringBuilder();

                        // Same parts in the same order as the detailed branch, but using raw texts
                        // that BuildFormattedInfoBlockPart trims, escapes and separates itself
                        // instead of the preformatted blocks.
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("ManufacturerVisibility", ManufacturerVisibility), this.UnformattedManufacturerInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("ManufacturerNameVisibility", ManufacturerNameVisibility), this.UnformattedManufacturerNameInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("ArticleNumberVisibility", ArticleNumberVisibility), this.UnformattedArticleNumberInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("InfoVisibility", InfoVisibility), this.InfoTranslated);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("Info2Visibility", Info2Visibility), this.Info2Translated);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("Info3Visibility", Info3Visibility), this.Info3Translated);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("CommentVisibility", CommentVisibility), this.Comment);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("Comment2Visibility", Comment2Visibility), this.Comment2);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("PerformancePeriodVisibility", PerformancePeriodVisibility), this.UnformattedPerformancePeriodInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("DayFactorVisibility", DayFactorVisibility), this.UnformattedDayFactorInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("WorkingDaysVisibility", WorkingDaysVisibility), this.UnformattedWorkingDaysInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("DifferentWorkingDaysVisibility", DifferentWorkingDaysVisibility), this.UnformattedDifferentWorkingDaysInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("SerialsVisibility", SerialsVisibility), this.SerialsInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("DiscountVisibility", DiscountVisibility), this.UnformattedDiscountInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("DayFactorDiscountVisibility", DayFactorDiscountVisibility),
                                                    this.UnformattedDayFactorDiscountInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("ProjectNumberVisibility", ProjectNumberVisibility), this.UnformattedProjectNumberInfoBlock);
                        BuildFormattedInfoBlockPart(tmpInfoBuilder, ref isInfoBlockEmpty, _printHelpers.GetValueOrDefault("DynamicUnitVisibility", DynamicUnitVisibility), this.UnformattedDynamicUnitInfoBlock);

                        // \par ends the title paragraph and \pard resets paragraph formatting, so
                        // \intbl and \nowidctlpar must be restated; \cf2 and \fs switch to the
                        // content colour and size.
                        if (!isInfoBlockEmpty)
                        {
                            builder.Append(@"\par\pard\intbl\nowidctlpar\cf2\fs" + ((int)contentSettings.FontSize * 2));
                            builder.Append(" ");
                            if (this.PositionExportSettings.IndentInfo || indented)
                            {
                                builder.Append(@"\li");
                                // The content indent does not use the hierarchy depth: with
                                // IndentationWidth 300, an indented title plus IndentInfo gives
                                // \li600, either one alone gives \li300.
                                int indentCount = (indented ? 1 : 0) + (this.PositionExportSettings.IndentInfo ? 1 : 0);
                                builder.Append(indentCount * this.PositionExportSettings.IndentationWidth);
                                builder.Append(" ");
                            }

                            // Content bold is opened here but not closed with \b0 in this
                            // fragment.
                            if (contentSettings.IsBold)
                                builder.Append(@"\b ");
                            builder.Append(tmpInfoBuilder.ToString());
                        }
                    }
                }

                return builder.ToString();
            }
        }
        #endregion

        #region Calculations
        /// <summary>
        /// For non-gross prices tax is the rounded subtotal times rate/100; for GROSS the subtotal
        /// contains tax, so the net part is split out and the rest is tax. Example at 19%: net
        /// 100.00 gives 19.00, gross 119.00 gives net 100.00 and tax 19.00. A null tax, an
        /// uncharged or an optional position gives 0.
        /// </summary>
        public static decimal CalculateTaxValue(decimal subtotalDiscounted, PricePresentation pricePresentation, Tax tax, bool isCharged = true, bool isOptional = false)
        {
            decimal taxValue = new decimal();

            if (tax != null)
            {
                if (isCharged && !isOptional)
                {
                    // Computed for every charged case and then replaced when the presentation is
                    // GROSS.
                    taxValue = decimal.Round(subtotalDiscounted, 2) * (tax.Value / 100);
                    if (pricePresentation != null && pricePresentation.Value == "GROSS")
                    {
                        // The net is derived from the rounded subtotal but subtracted from the
                        // unrounded one, so sub-cent digits of the subtotal end up in the tax
                        // before the final rounding.
                        var netValue = decimal.Round(subtotalDiscounted, 2) / (decimal.One + (tax.Value / 100));
                        taxValue = subtotalDiscounted - netValue;
                    }
                }
            }
            // decimal.Round with a digit count uses banker's rounding, so 0.125 becomes 0.12 and
            // 0.135 becomes 0.14.
            return decimal.Round(taxValue, 2);
        }

        /// <summary>
        /// Expects the tax computed for the same presentation: for GROSS the tax is removed (119.00
        /// − 19.00 = 100.00), otherwise the discounted subtotal is already net and is returned
        /// rounded; uncharged or optional positions give 0.
        /// </summary>
        public static decimal CalculateTotalValueNet(decimal subtotalDiscounted, decimal taxValue, PricePresentation pricePresentation, bool isCharged = true, bool isOptional = false)
        {
            decimal totalValue = new decimal();
            if (isCharged && !isOptional)
            {
                totalValue = subtotalDiscounted;
                if (pricePresentation != null && pricePresentation.Value == "GROSS")
                {
                    totalValue = subtotalDiscounted - taxValue;
                }
            }
            return decimal.Round(totalValue, 2);
        }

        /// <summary>
        /// Finds the first-day factor and forwards it to CalculateSubtotal in both of its factor
        /// arguments. The given scale's first DayFactor in list order is used; only when it yields
        /// none is the default scale searched for Index 1; with neither, or with no current
        /// DataCollection, the factor stays 1.
        /// </summary>
        public static decimal CalculateSubtotalFirstDay(decimal singlePrice, decimal dailyFlatRate, BillingType billingType, decimal chargedAmount,
                                                        decimal dynamicAmount, RentalScale rentalScale, List<WorkingDay> workingDays, PositionDayFactorType dayFactorType, bool isCharged, bool isOptionalPosition, PositionType positionType)
        {
            decimal dayFactor = decimal.One;
            if (DataCollection.CurrentInstance != null)
            {
                DayFactor firstDayFactor = rentalScale?.DayFactors?.FirstOrDefault();
                if (firstDayFactor == null)
                {
                    RentalScale defaultScale = DataCollection.CurrentInstance.GetDefaultRentalScale();
                    if (defaultScale != null)
                    {
                        firstDayFactor = defaultScale.DayFactors.FirstOrDefault(df => df.Index == 1);
                    }
                }

                if (firstDayFactor != null)
                {
                    dayFactor = firstDayFactor.Factor;
                }
            }

            return CalculateSubtotal(singlePrice, dailyFlatRate, billingType, chargedAmount, dynamicAmount,
                                     workingDays, dayFactor, dayFactorType, dayFactor, isCharged, isOptionalPosition, positionType);
        }

        /// <summary>
        /// The non-gross subtotal gets the tax added (100.00 + 19.00 = 119.00), while a GROSS
        /// subtotal already includes it and is returned as is; uncharged or optional positions give
        /// 0.
        /// </summary>
        public static decimal CalculateSubtotalValueGross(decimal subtotal, decimal taxValue, PricePresentation pricePresentation, bool isCharged, bool isOptional)
        {
            decimal subtotalnet = new decimal();
            if (isCharged && !isOptional)
            {
                subtotalnet = subtotal + taxValue;
                if (pricePresentation != null && pricePresentation.Value == "GROSS")
                {
                    subtotalnet = subtotal;
                }
            }

            return decimal.Round(subtotalnet, 2);
        }
        /// <summary>
        /// Mirror of CalculateSubtotalValueGross: returns 0 for uncharged or optional positions and
        /// rounds to two places, so a gross 119.00 with tax 19.00 yields 100.00.
        /// </summary>
        public static decimal CalculateSubtotalValueNet(decimal subtotal, decimal taxValue, PricePresentation pricePresentation, bool isCharged, bool isOptional)
        {
            decimal subtotalnet = new decimal();
            if (isCharged && !isOptional)
            {
                // For gross prices the subtotal includes the tax, so net is subtotal minus tax.
                // With a null or non-GROSS presentation the subtotal is already net.
                subtotalnet = subtotal;
                if (pricePresentation != null && pricePresentation.Value == "GROSS")
                {
                    subtotalnet = subtotal - taxValue;
                }
            }

            return decimal.Round(subtotalnet, 2);
        }

        /// <summary>
        /// Same rule as the gross subtotal, applied to the discounted subtotal: non-gross adds the
        /// tax, GROSS returns the value unchanged, uncharged or optional gives 0.
        /// </summary>
        public static decimal CalculateTotalValueGross(decimal subtotalDiscounted, decimal taxValue, PricePresentation pricePresentation, bool isCharged = true, bool isOptional = false )
        {
            decimal totalValue = new decimal();
            if (isCharged && !isOptional)
            {
                totalValue = subtotalDiscounted + taxValue;

                if (pricePresentation != null && pricePresentation.Value == "GROSS")
                {
                    totalValue = subtotalDiscounted;
                }
            }

            return decimal.Round(totalValue, 2);
        }

        /// <summary>
        /// Only flags TooFewArticles, when the charged amount exceeds the summary's amount; equal
        /// amounts pass, and errorMessage is left untouched when no error is found.
        /// </summary>
        public static PositionValidationError MassAmountIsValid(Configuration configuration, Database client, ArticleSummary summary, Process ignoreProcess, decimal chargedAmount,
                                                                ref string errorMessage)
        {
            PositionValidationError error = PositionValidationError.None;

            if (chargedAmount > summary.Amount)
            {
                error |= PositionValidationError.TooFewArticles;
                errorMessage = Configuration.TranslationCollection.GetTranslation("ToolTipErrorDisposalArticlesMissing");
            }

            return error;
        }
        /// <summary>
        /// Collects every problem as bit flags; too few and too many exclude each other, while a
        /// reservation problem can be added to either. errorMessage holds the text of the last
        /// failing check, so with charged 3, disposal 2 and a reserved article the result is
        /// TooFewArticles|ArticlesReserved with the reserved message.
        /// </summary>
        public static PositionValidationError AmountIsValid(Configuration configuration, Database client, List<ArticleInstance> articles, List<WorkingDay> workingDays, Process ignoreProcess,
                                                            float chargedAmount, float disposalAmount, ref string errorMessage)
        {
            PositionValidationError error = PositionValidationError.None;

            if (chargedAmount > disposalAmount)
            {
                error |= PositionValidationError.TooFewArticles;
                errorMessage = Configuration.TranslationCollection.GetTranslation("ToolTipErrorDisposalArticlesMissing");
            }

            if (chargedAmount < disposalAmount)
            {
                error |= PositionValidationError.TooManyArticles;
                errorMessage = Configuration.TranslationCollection.GetTranslation("ToolTipErrorDisposalTooManyArticles");
            }

            // The availability query runs only for a non-empty list; if it returns fewer articles
            // than were given, at least one is counted as reserved.
            if (articles != null && articles.Count > 0 &&
                DisposalController.GetAvailableArticles(configuration, client, articles, workingDays, BookedSearchStatus.Both, ignoreProcess, false).Count < articles.Count)
            {
                error |= PositionValidationError.ArticlesReserved;
                errorMessage = Configuration.TranslationCollection.GetTranslation("ToolTipErrorDisposalArticlesReserved");
            }

            return error;
        }
        #endregion

        #region ContainerChild
        /// <summary>
        /// Not marked as a storable property; callers set the depth before the margin strings below
        /// are read.
        /// </summary>
        public int TmpHierarchyDepth { get; set; }
        /// <summary>
        /// Only the first of the four values varies, growing by 15 per level: depth 2 gives "30 0 0
        /// 0".
        /// </summary>
        public string InfoBlockMarginName
        {
            get
            {
                var marginDistance = 15 * TmpHierarchyDepth;

                return $"{marginDistance} 0 0 0";
            }
        }
        /// <summary>
        /// One level deeper than the name margin, so depth 2 gives "45 0 0 0".
        /// </summary>
        public string InfoBlockMarginSubinformation
        {
            get
            {
                var marginDistance = 15 * (TmpHierarchyDepth + 1);
                return $"{marginDistance} 0 0 0";
            }
        }
        #endregion

        #region AuxPosition

        public bool IsAuxPosition => IsHelperPosition;
        #endregion

        #region Config
        /// <summary>
        /// The stored flag keeps its value, but the getter reports false while the manufacturer
        /// text is empty, so empty blocks are never shown.
        /// </summary>
        [StorableProperty]
        public bool ManufacturerVisibility
        {
            get => !string.IsNullOrEmpty(Manufacturer) && _manufacturerVisibility;
            set => this.SetPropertyField(ref _manufacturerVisibility, value);
        }
        
        [StorableProperty]
        public bool ManufacturerNameVisibility
        {
            get => !string.IsNullOrEmpty(ManufacturerName) && _manufacturerNameVisibility;
            set => this.SetPropertyField(ref _manufacturerNameVisibility, value);
        }
        
        [StorableProperty]
        public bool ArticleNumberVisibility
        {
            get => !string.IsNullOrEmpty(ArticleNumber) && _articleNumberVisibility;
            set => this.SetPropertyField(ref _articleNumberVisibility, value);
        }

        [StorableProperty]
        public bool InfoVisibility
        {
            get => !string.IsNullOrEmpty(Info) && _infoVisibility;
            set => this.SetPropertyField(ref _infoVisibility, value);
        }

        /// <summary>
        /// ColumnOverrideName stores this flag under the column "InfoVisibility2" instead of the
        /// property name; Info3Visibility does the same with "InfoVisibility3".
        /// </summary>
        [StorableProperty(ColumnOverrideName = "InfoVisibility2")]
        public bool Info2Visibility
        {
            get => !string.IsNullOrEmpty(Info2) && _info2Visibility;
            set => this.SetPropertyField(ref _info2Visibility, value);
        }

        [StorableProperty(ColumnOverrideName = "InfoVisibility3")]
        public bool Info3Visibility
        {
            get => !string.IsNullOrEmpty(Info3) && _info3Visibility;
            set => this.SetPropertyField(ref _info3Visibility, value);
        }

        [StorableProperty(ColumnOverrideName = "CommentVisibility")]
        public bool CommentVisibility
        {
            get => !string.IsNullOrEmpty(Comment) && _commentVisibility;
            set => this.SetPropertyField(ref _commentVisibility, value);
        }

        [StorableProperty(ColumnOverrideName = "Comment2Visibility")]
        public bool Comment2Visibility
        {
            get => !string.IsNullOrEmpty(Comment2) && _comment2Visibility;
            set => this.SetPropertyField(ref _comment2Visibility, value);
        }

        /// <summary>
        /// From here on the flags return the stored value directly, with no check that the related
        /// content exists.
        /// </summary>
        [StorableProperty]
        public bool PerformancePeriodVisibility
        {
            get => _performancePeriodVisibility;
            set => this.SetPropertyField(ref _performancePeriodVisibility, value);
        }

        [StorableProperty]
        public bool DayFactorVisibility
        {
            get => _dayFactorVisibility;
            set => this.SetPropertyField(ref _dayFactorVisibility, value);
        }

        [StorableProperty]
        public bool WorkingDaysVisibility
        {
            get => _workingDaysVisibility;
            set => this.SetPropertyField(ref _workingDaysVisibility, value);
        }

        [StorableProperty]
        public bool DifferentWorkingDaysVisibility
        {
            get => _differentWorkingDaysVisibility;
            set => this.SetPropertyField(ref _differentWorkingDaysVisibility, value);
        }

        [StorableProperty]
        public bool SerialsVisibility
        {
            get => _serialsVisibility;
            set => this.SetPropertyField(ref _serialsVisibility, value);
        }

        [StorableProperty]
        public bool DiscountVisibility
        {
            get => _discountVisibility;
            set => this.SetPropertyField(ref _discountVisibility, value);
        }

        [StorableProperty]
        public bool DayFactorDiscountVisibility
        {
            get => _dayFactorDiscountVisibility;
            set => this.SetPropertyField(ref _dayFactorDiscountVisibility, value);
        }

        [StorableProperty]
        public bool ProjectNumberVisibility
        {
            get => _projectNumberVisibility;
            set => this.SetPropertyField(ref _projectNumberVisibility, value);
        }

        [StorableProperty]
        public bool DynamicUnitVisibility
        {
            get => _dynamicUnitVisibility;
            set => this.SetPropertyField(ref _dynamicUnitVisibility, value);
        }

        /// <summary>
        /// Unlike the flags above it carries no StorableProperty attribute.
        /// </summary>
        public bool ContainerChildrenVisibility
        {
            get => _containerChildrenVisibility;
            set => this.SetPropertyField(ref _containerChildrenVisibility, value);
        }

        /// <summary>
        /// Appends one info line for the table layout; invisible, null, empty or whitespace-only
        /// text adds nothing and leaves the first flag unchanged. Every written part except the
        /// first is preceded by an RTF \line, the text is trimmed and escaped, and each CRLF inside
        /// it becomes a \line; a lone LF is not replaced.
        /// </summary>
        private void BuildFormattedInfoBlockPart(StringBuilder builder, ref bool first, bool visibility, string text)
        {
            // Returning before Trim keeps a null text from being dereferenced.
            if (string.IsNullOrEmpty(text))
                return;
            string textTrim = text.Trim();
            if (visibility &&
                !string.IsNullOrEmpty(textTrim))
            {
                if (!first)
                    builder.Append(" \\line ");
                first = false;
                // AppendLine adds a plain newline after each part, which RTF readers ignore as
                // text, so visible breaks come only from the \line words.
                builder.AppendLine(ExportFileController.GetRtfUnicodeEscapedString(textTrim, true).Replace("\r\n", " \\line "));
            }
        }
        #endregion
        #endregion
    }
}
