/*
 * Fills text-block placeholders with a process's string properties, and turns selected article
 * summaries into order positions. The two text methods switch the UI language to the process
 * person's default language and restore it in finally. Placeholders are replaced longest first.
 * CreatePositions builds one position per summary and hands container summaries to
 * HandleContainerArticle, which calls BuildContainer. BuildContainer appends child positions
 * recursively to the same list and may remove the parent again.
 * CreatePositionsForReferenceArticles passes each referenced summary to CreatePositions through
 * the summary's TempArticleReference field, which CreatePositions reads and then clears.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static IxriNo.DataWarehouse.Models.Storable.Property;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Extracts the plain text from the given text block and replaces placeholders
        /// with actual process values in the correct language context.
        /// </summary>
        public static string GetPlainTextFromTextBlock(DataCollection dataCollection, TextBlock textBlock, Process exportable)
        {
            // Only exportable properties whose owner type has the same numeric value as the
            // process's own type are candidates for substitution.
            var exportableType = OwnerType.GetTypeForObject(dataCollection.Configuration, exportable, false);
            // Longest placeholders come first, so a short placeholder that is contained in a
            // longer one cannot consume part of the longer one before it is replaced. Properties
            // without a placeholder sort last and are skipped anyway.
            var properties = dataCollection.ExportableProperties
                .Where(p => p.OwnerType.NumericValue == exportableType.NumericValue)
                .OrderByDescending(p => p.RtfPlaceholder?.Length)
                .ToList();

            // The global UI language is saved here and restored in finally, so callers see it
            // unchanged even when an exception escapes.
            var prevUILanguage = TranslationController.CurrentUILanguage;
            try
            {
                // This method does no null checks: the data collection, text block, process and
                // process person must all be present, otherwise the exception propagates to the
                // caller.
                var person = dataCollection.GetPerson(exportable.Person.SourceHashcode, true);
                if (
                    person != null &&
                    person.DefaultUILanguage != null
                    )
                {
                    // The language is switched before TextTranslated and the property values are
                    // read, so the translated text follows the customer's language rather than the
                    // user's.
                    TranslationController.CurrentUILanguage = person.DefaultUILanguage;
                }

                var output = textBlock.TextTranslated;
                foreach (var property in properties)
                {
                    // Only plain string properties are substituted. Properties that point into a
                    // sub-object, and other content types, leave their placeholders untouched.
                    if (property.ContentType == PropertyContentType.String && property.SubObject == null)
                    {
                        var propertyValue = exportable.GetProperty(property.PropertyName);
                        if (propertyValue != null && property.RtfPlaceholder != null)
                        {
                            // Replace substitutes every occurrence of the placeholder. When the
                            // property value is null, the placeholder stays in the output as it
                            // is.
                            output = output.Replace(property.RtfPlaceholder, propertyValue.ToString());
                        }
                    }
                }

                return output;
            }
            finally
            {
                TranslationController.CurrentUILanguage = prevUILanguage;
            }
        }

        /// <summary>
        /// Resolves the subject line of a text block by filling placeholders with
        /// actual values of a specific process and language.
        /// </summary>
        public static string GetSubjectFromTextBlock(DataCollection dataCollection, TextBlock textBlock, Process exportable)
        {
            // Starts as an empty string, so null arguments or an early exception produce "" rather
            // than null.
            string output = "";

            try
            {
                if (dataCollection != null
                    && textBlock != null
                    && exportable != null)
                {
                    var exportableType = OwnerType.GetTypeForObject(dataCollection.Configuration, exportable, false);
                    // If the owner type cannot be resolved, both sides of the comparison are null,
                    // and then only properties whose OwnerType is null match.
                    var properties = dataCollection.ExportableProperties
                        .Where(p => p?.OwnerType?.NumericValue == exportableType?.NumericValue)
                        .OrderByDescending(p => p?.RtfPlaceholder?.Length)
                        .ToList();

                    var prevUILanguage = TranslationController.CurrentUILanguage;
                    try
                    {
                        var person = dataCollection.GetPerson(exportable.Person?.SourceHashcode, true);
                        if (
                            person != null &&
                            person.DefaultUILanguage != null
                            )
                        {
                            TranslationController.CurrentUILanguage = person.DefaultUILanguage;
                        }

                        // A missing subject is treated as empty, so the Replace calls below never
                        // run on null.
                        output = textBlock.SubjectTranslated ?? "";
                        foreach (var property in properties)
                        {
                            // Unlike the plain-text variant, null properties and properties
                            // without a name are skipped instead of failing.
                            if (property != null
                                && property.ContentType == PropertyContentType.String
                                && property.SubObject == null
                                && !string.IsNullOrEmpty(property.PropertyName))
                            {
                                var propertyValue = exportable.GetProperty(property.PropertyName);
                                if (propertyValue != null && property.RtfPlaceholder != null)
                                {
                                    output = output.Replace(property.RtfPlaceholder, propertyValue.ToString());
                                }
                            }
                        }
                    }
                    finally
                    {
                        TranslationController.CurrentUILanguage = prevUILanguage;
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed. Because output is assigned before the
                // loop, a failure part way through returns the subject with only the earlier
                // placeholders replaced.
                exc.Log();
            }

            return output;
        }

        /// <summary>
        /// Creates a list of positions from the supplied summaries and attaches
        /// pricing, tax, discount and rental information to each.
        /// </summary>
        public static List<Position> CreatePositions(DataCollection dataCollection, ProcessType processType, List<WorkingDay> workingDays, PositionDayFactorType dayFactorType, decimal overwrittenDayFactor, Tax tax, PriceGroup priceGroup, PricePresentation pricePresentation, DateTime? date, Person person, Client client, Currency currency, decimal currencyExchangeFactor, Dictionary<ArticleType, decimal> discounts, List<ArticleSummary> selectedSummaries, DateTime? plannedInstallationDate, CostCenter costCenter, CostCenter counterCostCenter, Warehouse sourceWarehouse, PositionSubGroup positionSubGroup, decimal? defaultDiscountForFlatRates, BillingType billingType, bool isReference = false, bool considerComponents = false, RentalScale processRentalScale = null)
        {
            var positions = new List<Position>();
            var allSummaries = dataCollection.ArticleSummaries.ToList();
            // Client-specific override data is set on the whole summary collection before any
            // position is built for this client.
            ArticleSummaryController.SetClientOverrideData(dataCollection, allSummaries, client);

            for (int summaryNumber = 0; summaryNumber < selectedSummaries.Count; summaryNumber++)
            {
                var summary = selectedSummaries[summaryNumber];

                var customerIncomeAccount = GetIncomeAccountFromArticle(dataCollection, person, summary);
                // The tax is chosen in this order: the income account's tax, then the summary's
                // tax, then the passed default. For example, an income account without a tax and a
                // summary with tax T give positionTax T.
                var positionTax = customerIncomeAccount?.Tax ?? summary?.Tax ?? tax;
                var chargedAmount = summary.ChargedAmount;
                var articlesSelected = summary.ArticlesSelected;
                // The same summary object is passed twice, once as the source summary and once as
                // the indexed selected summary.
                var pos = CreatePositionForSummary(dataCollection, workingDays, dayFactorType, overwrittenDayFactor, positionTax, priceGroup, pricePresentation, date, person, client,
                                                   currency, currencyExchangeFactor, discounts, summary, chargedAmount, articlesSelected,
                                                   plannedInstallationDate, costCenter, counterCostCenter, sourceWarehouse, positionSubGroup, defaultDiscountForFlatRates, billingType, selectedSummaries[summaryNumber], processRentalScale);
                // Reference mode takes the flags from the article reference that
                // CreatePositionsForReferenceArticles stored on the summary, instead of from the
                // summary itself.
                if (isReference && summary.TempArticleReference != null)
                {
                    pos.IsCharged = summary.TempArticleReference.IsCharged;

                    pos.ShowPrices = summary.TempArticleReference.ShowPrices;
                    pos.AddPriceToBasePosition = summary.TempArticleReference.AddPriceToBasePosition;
                    pos.MultiplyPriceByBasePositionAmount = summary.TempArticleReference.MultiplyPriceByBasePositionAmount;

                    // The reference's dimension and weight choices are inverted here into the
                    // position's ignore flags.
                    pos.IgnoreVolumes = !summary.TempArticleReference.UseOwnDimensions;
                    pos.IgnoreWeights = !summary.TempArticleReference.UseOwnWeights;
                    pos.ArticleReference = summary.TempArticleReference;
                    // The temporary reference is cleared after use, so a later non-reference call
                    // with the same summary does not pick up these reference settings.
                    summary.TempArticleReference = null;
                }
                else
                {
                    pos.IsCharged = summary.IsCharged;
                    pos.ShowPrices = summary.ShowPrices;
                }
                pos.ShowOnPacklist = summary.ShowOnPacklist;
                pos.IgnoreForDispo = summary.IgnoreForDispo;
                pos.IgnoreForDelivery = summary.IgnoreForDelivery;
                pos.OptionalPosition = summary.IsOptionalPosition;
                pos.UseCentralizedOrderPosition = summary.UseCentralizedOrderPosition;
                pos.HasWorkingdays = summary.HasWorkingdays;
                // The account is attached only when the article's income account also carries a
                // tax, which is the case where that tax became positionTax.
                if (customerIncomeAccount != null && customerIncomeAccount.Tax != null)
                {
                    pos.SetAccount(customerIncomeAccount);
                    pos.IsAccountFromArticle = true;
                }
                // The parent is added before its container children, so the children follow it in
                // the list. BuildContainer may later remove it again.
                positions.Add(pos);

                HandleContainerArticle(dataCollection, workingDays, dayFactorType, overwrittenDayFactor, priceGroup, pricePresentation, date, person, client, currency, currencyExchangeFactor, discounts, costCenter, counterCostCenter, sourceWarehouse, considerComponents, positions, summary, positionTax, chargedAmount, pos);
                // These visibilities are set after container handling and still apply to pos even
                // if BuildContainer removed it from the list.
                pos.DayFactorArticleVisibility = summary.DayFactorVisibility;
                pos.DiscountArticleVisibility = summary.DiscountVisibility;
                pos.ChargedAmountArticleVisibility = summary.ChargedAmountVisibility;
                pos.SinglePriceArticleVisibility = summary.SinglePriceVisibility;
                pos.TotalNetArticleVisibility = summary.TotalNetVisibility;
            }

            return positions;
        }

        /// <summary>
        /// Adds all children of a container article as separate positions and
        /// applies visibility and price overrides for each child.
        /// </summary>
        public static void HandleContainerArticle(DataCollection dataCollection, List<WorkingDay> workingDays, PositionDayFactorType dayFactorType, decimal overwrittenDayFactor, PriceGroup priceGroup, PricePresentation pricePresentation, DateTime? date, Person person, Client client, Currency currency, decimal currencyExchangeFactor, Dictionary<ArticleType, decimal> discounts, CostCenter costCenter, CostCenter counterCostCenter, Warehouse sourceWarehouse, bool considerComponents, List<Position> positions, ArticleSummary summary, Tax positionTax, decimal chargedAmount, Position pos)
        {
            if (summary != null)
            {
                // Expansion happens for real containers, and for articles with components only
                // when considerComponents is set.
                if (summary.ArticleVariation == ArticleVariation.Container || (considerComponents && summary.HasComponents))
                {
                    if (!summary.IsOffsetContainer)
                    {
                        // For non-offset containers the parent's selected articles are dropped.
                        // BuildContainer then finds no child articles to preassign, so the child
                        // positions start without concrete articles.
                        pos.Articles.Clear();
                    }
                    // Volumes and weights both follow the same container setting: either both
                    // count or both are ignored.
                    pos.IgnoreVolumes = !summary.UseContainerDimensions;
                    pos.IgnoreWeights = !summary.UseContainerDimensions;
                    var amountLimited = pos.IsAmountLimitedContainerParent;
                    // The parent's amount-limit flag is passed down so every nested child position
                    // gets marked as amount-limited.
                    BuildContainer(dataCollection, workingDays, dayFactorType, overwrittenDayFactor, positionTax, priceGroup, pricePresentation, date, person, client,
                                   currency, currencyExchangeFactor, discounts, positions, amountLimited,
                                   chargedAmount, costCenter, counterCostCenter, sourceWarehouse, pos, null, considerComponents);
                }
            }
        }

        /// <summary>
        /// Builds positions for reference articles belonging to a standard article
        /// and adds their positions to the process.
        /// </summary>
        public static List<Position> CreatePositionsForReferenceArticles(DataCollection dataCollection, ProcessType processType, int sourceArticleSummaryCount, List<ArticleReference> articleReferences, bool ignoreReferenceAmount, List<WorkingDay> workingDays, PositionDayFactorType dayFactorType, decimal overwrittenDayFactor, Tax tax, PriceGroup priceGroup, PricePresentation pricePresentation, DateTime? date, Person person, Client client, Currency currency, decimal currencyExchangeFactor, Dictionary<ArticleType, decimal> discounts, DateTime? plannedInstallationDate, CostCenter costCenter, CostCenter counterCostCenter, Warehouse sourceWarehouse, PositionSubGroup positionSubGroup, decimal? defaultDiscountForFlatRates, BillingType billingType, RentalScale processRentalScale = null)
        {
            var positions = new List<Position>();

            // References are processed by display order, with ties broken by the target article's
            // name.
            foreach (var articleReference in articleReferences.OrderBy(r => r.DisplayOrder).ThenBy(r => r.TargetArticleSummary?.Name))
            {
                // Unknown target hashcodes are skipped silently.
                var summary = dataCollection.ArticleSummaries[articleReference.TargetArticleSummaryHashcode];
                if (summary != null)
                {
                    // The summary object from the collection is modified directly: its temporary
                    // reference, charged amount and notice are overwritten here.
                    summary.TempArticleReference = articleReference;
                    // With ignoreReferenceAmount the summary keeps its existing charged amount
                    // instead of the reference's default amount.
                    if (!ignoreReferenceAmount)
                    {
                        summary.ChargedAmount = articleReference.DefaultAmount;
                    }

                    // Unless the reference forbids it, the amount is scaled by the source count.
                    // For example, a default amount of 2 with a source count of 3 gives 6.
                    if (articleReference.DoNotMultiplyAmountByBasePositionAmount)
                    {
                        summary.ChargedAmount = summary.ChargedAmount;
                    }
                    else
                    {
                        summary.ChargedAmount = summary.ChargedAmount * sourceArticleSummaryCount;
                    }
                    // Articles without decimal quantities are rounded up, so 2.5 becomes 3.
                    if (!summary.CanUseDecimalQuantities())
                    {
                        summary.ChargedAmount = Math.Ceiling(summary.ChargedAmount);
                    }
                    summary.ReferenceNotice = articleReference.Notice;
                    // Zero or negative amounts create no position.
                    if (summary.ChargedAmount > 0)
                    {
                        // Each reference is built as a single-summary batch in reference mode,
                        // with component expansion switched off.
                        positions.AddRange(CreatePositions(dataCollection, processType, workingDays, dayFactorType, overwrittenDayFactor,
                                                           tax, priceGroup, pricePresentation, date, person, client,
                                                           currency, currencyExchangeFactor, discounts, summary.SingleObjectToList(), plannedInstallationDate, costCenter, counterCostCenter, sourceWarehouse, positionSubGroup, defaultDiscountForFlatRates, billingType, isReference: true, considerComponents: false, processRentalScale));
                    }
                }
            }

            return positions;
        }

        /// <summary>
        /// Chooses the article's income account for a customer: the fiscal-unity account for
        /// fiscal-unity customers; otherwise national when the user's and the customer's countries
        /// share an ISO code, economic-union when any country group of the user's country contains
        /// the customer's country, and international in all other cases. The result is null for a
        /// null summary or a null customer.
        /// </summary>
        public static Account GetIncomeAccountFromArticle(DataCollection dataCollection, Person customer, ArticleSummary summary)
        {
            Account incomeAccount = null;
            if (summary != null)
            {
                if (customer != null && customer.IsFiscalUnity)
                {
                    incomeAccount = summary.FiscalUnityIncomeAccount;
                }
                else
                {
                    Country customerCountry = null;
                    if (customer != null)
                    {
                        // A customer without a country is treated as located in the default
                        // country from the settings.
                        customerCountry = customer.Country ?? dataCollection.IxriNoSettings.DefaultCountry;
                    }

                    var userCountry = dataCollection.CurrentUser.Country ?? dataCollection.IxriNoSettings.DefaultCountry;

                    if (customerCountry != null)
                    {
                        // The user's country falls back to the same default, so a customer and a
                        // user who both lack a country compare as national.
                        if (userCountry.IsoCode == customerCountry.IsoCode)
                        {
                            incomeAccount = summary.NationalIncomeAccount;
                        }
                        else
                        {
                            // International is the default for foreign customers and is replaced
                            // below if a shared country group is found.
                            incomeAccount = summary.InternationalIncomeAccount;

                            var countryGroups = dataCollection.GetCountryGroupsOfCountry(userCountry);
                            if (countryGroups != null
                                && countryGroups.Count > 0
                                && countryGroups.Any(cg => cg.IsCountryInGroup(customerCountry)))
                            {
                                incomeAccount = summary.EconomicUnionIncomeAccount;
                            }
                        }
                    }
                }
            }

            return incomeAccount;
        }

        /// <summary>
        /// Recursively adds all child articles of a container position and
        /// sets display and price overrides for them.
        /// </summary>
        public static void BuildContainer(DataCollection dataCollection, List<WorkingDay> workingDays, PositionDayFactorType dayFactorType, decimal overwrittenDayFactor, Tax tax, PriceGroup priceGroup, PricePresentation pricePresentation, DateTime? date, Person person, Client client, Currency currency, decimal currencyExchangeFactor, Dictionary<ArticleType, decimal> discounts, List<Position> positions, bool containerParentIsAmountLimited, decimal chargedAmount, CostCenter costCenter, CostCenter counterCostCenter, Warehouse sourceWarehouse, Position pos, List<ContainerArticleChild> alreadyUsedChilds = null, bool considerComponents = false, RentalScale processRentalScale = null)
        {
            // A missing list is created here, so the first call may pass null. Recursive calls
            // pass a copy.
            if (alreadyUsedChilds == null)
            {
                alreadyUsedChilds = new List<ContainerArticleChild>();
            }

            // Maps each child-article summary hashcode to the container-child entries of the
            // parent's concrete articles. This lets a child position receive the matching concrete
            // articles. The map is empty when the parent's articles were cleared.
            var lookupOfChildArticlesOfPositionArticles = pos.Articles.SelectMany(pa => pa.Article.ContainerArticleChildren).ToLookup(
                cac => cac.ChildArticle?.SummaryHashcode);
            // Deleted children are filtered out and the filtered list is written back to the
            // parent summary. The final parent-removal check below therefore sees only live
            // children.
            pos.ArticleSummary.ContainerArticleChildren = pos.ArticleSummary.ContainerArticleChildren.Where(c => !c.IsDeleted).ToList();
            foreach (var child in pos.ArticleSummary.ContainerArticleChildren.OrderBy(c => c.DisplayOrder).ThenBy(c => c.ChildSummary?.Name))
            {
                alreadyUsedChilds.Add(child);

                var childSummary = child.ChildSummary;
                // Children without a summary, or hidden by the client override, produce no
                // position.
                if (childSummary != null
                    && !childSummary.ClientOverrideHide)
                {
                    var correspondingArticles = lookupOfChildArticlesOfPositionArticles[childSummary.Hashcode];
                    // The base quantity is multiplied by the parent's amount unless the price
                    // multiplication flag is set. For example, quantity 2 and parent amount 5 give
                    // 10, while with the flag the amount stays 2.
                    var amount = child.Quantity;
                    if (!child.MultiplyPriceByBasePositionAmount)
                    {
                        amount *= chargedAmount;
                    }

                    // The passed rental scale is replaced for each child by the scale resolved
                    // from the person's rental scale hashcode.
                    processRentalScale = dataCollection.GetRentalScale(person?.RentalScaleHashcode);
                    var childPosition = CreatePositionForSummary(dataCollection, workingDays, dayFactorType, overwrittenDayFactor,
                                                                  tax, priceGroup, pricePresentation, date, person, client,
                                                                  currency, currencyExchangeFactor, discounts, childSummary,
                                                                  amount, correspondingArticles.Select(subcac => subcac.ChildArticle.Hashcode).ToList(),
                                                                  pos.PlannedInstallationDate, costCenter, counterCostCenter, sourceWarehouse, pos.PositionSubGroup, pos.Discount, pos.BillingType, childSummary, processRentalScale);
                    // Children flagged to be added without a parent are not linked to the parent
                    // position or to their container-child entry.
                    if (!child.AddChildWithoutParent)
                    {
                        childPosition.ContainerArticleChild = child;
                        childPosition.ParentPositionHashcode = pos.Hashcode;
                    }

                    childPosition.IgnoreVolumes = !child.UseOwnDimensions;
                    childPosition.IgnoreWeights = !child.UseOwnWeights;
                    childPosition.IsCharged = child.IsCharged;
                    // The child's hide flags are inverted into show flags for the position.
                    childPosition.ShowPrices = !child.HidePrices;
                    childPosition.ShowOnPacklist = !child.HideOnPacklist;
                    childPosition.IgnoreForDispo = child.IgnoreForDispo;
                    childPosition.IgnoreForDelivery = child.IgnoreForDelivery;
                    childPosition.OptionalPosition = child.IsOptional;
                    childPosition.ScanRequired = child.ScanRequired;
                    childPosition.AddPriceToBasePosition = child.AddPriceToBasePosition;
                    childPosition.MultiplyPriceByBasePositionAmount = child.MultiplyPriceByBasePositionAmount;
                    if (child.DisplayOrder > 0)
                    {
                        childPosition.ReferenceArticleDisplayOrder = child.DisplayOrder;
                    }

                    childPosition.HasWorkingdays = childSummary.HasWorkingdays;

                    childPosition.DayFactorArticleVisibility = childSummary.DayFactorVisibility;
                    childPosition.DiscountArticleVisibility = childSummary.DiscountVisibility;
                    childPosition.ChargedAmountArticleVisibility = childSummary.ChargedAmountVisibility;
                    childPosition.SinglePriceArticleVisibility = childSummary.SinglePriceVisibility;
                    childPosition.TotalNetArticleVisibility = childSummary.TotalNetVisibility;

                    if (child.SinglePriceOverwritten.HasValue)
                    {
                        childPosition.SinglePrice = child.SinglePriceOverwritten.Value;
                    }
                    // An overwritten purchase price also turns off syncing of the purchase price
                    // to the order.
                    if (child.PurchasePriceOverwritten.HasValue)
                    {
                        childPosition.PurchasingPriceSyncToOrder = false;
                        childPosition.PurchasingPriceNormalized = child.PurchasePriceOverwritten.Value;
                    }

                    // The person's rental scale takes precedence over the child's own scale. With
                    // either one, the day factor is recalculated from the working days and then
                    // kept fixed.
                    if (processRentalScale != null)
                    {
                        childPosition.RentalScale = processRentalScale;

                        childPosition.DayFactor = RentalScale.CalculateFactor(childPosition.RentalScale, workingDays, 0);
                        childPosition.KeepDayFactor = true;
                    }
                    else if (child.RentalScale != null)
                    {
                        childPosition.RentalScale = child.RentalScale;

                        childPosition.DayFactor = RentalScale.CalculateFactor(childPosition.RentalScale, workingDays, 0);
                        childPosition.KeepDayFactor = true;
                    }

                    // Child info text fills the plain, translated and RTF-formatted info fields
                    // and makes the info visible.
                    if (!string.IsNullOrEmpty(child.Info))
                    {
                        childPosition.Info = child.Info;
                        childPosition.InfoTranslated = childPosition.Info;
                        childPosition.FormattedInfo = childPosition.Info.GetFormattedRtfString(true);
                        childPosition.InfoVisibility = true;
                    }

                    if (containerParentIsAmountLimited)
                    {
                        childPosition.IsAmountLimitedContainerChild = true;
                    }

                    // The child price is adjusted against the parent before the child is added to
                    // the list.
                    ArticleController.ChangeChildPriceForMultiplyPriceByBasePositionAmountPosition(dataCollection, pos, childPosition);
                    // The child is added before its own children, which gives a depth-first order:
                    // parent, child, grandchildren, next child.
                    positions.Add(childPosition);
                    // Only true containers recurse, using the child position as the new parent and
                    // its charged amount as the base. Component expansion does not recurse.
                    if (childSummary.ArticleVariation == ArticleVariation.Container)
                    {
                        BuildContainer(dataCollection, workingDays, dayFactorType, overwrittenDayFactor, tax, priceGroup, pricePresentation, date, person, client,
                                       currency, currencyExchangeFactor, discounts, positions, containerParentIsAmountLimited,
                                       childPosition.ChargedAmount, costCenter, counterCostCenter, sourceWarehouse, childPosition,
                                       alreadyUsedChilds.ToList());
                    }
                }
            }

            // When every live child is added without a parent, the parent position is removed and
            // only its children remain. A container with no children keeps its parent.
            if (pos.ArticleSummary.ContainerArticleChildren.Any() && pos.ArticleSummary.ContainerArticleChildren.All(cac => cac.AddChildWithoutParent))
            {
                positions.Remove(pos);
            }
        }
    }
}
