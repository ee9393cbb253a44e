/*
 * Builds and maintains process positions and their related data. The main builder turns an article
 * summary and its selected article instances into a new article position. It copies article and
 * summary data, then works out working days, rental scale and day factors, price and discount, tax
 * or account, cost centers and image, in that order. The later steps read values that the earlier
 * steps set on the position. Smaller helpers cap type-based discounts, pick a person's discount
 * table, recompute and save booked and coming quantities for mass articles, and copy template
 * links from one process to another through DataCollection.CurrentInstance.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core.Storing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Provides properties and methods concerning Process object.
    /// </summary>
    public partial class ProcessController
    {
        /// <summary>
        ///  Special mehtod for case of a already created summary.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="workingDays"></param>
        /// <param name="dayFactorType"></param>
        /// <param name="overwrittenDayFactor"></param>
        /// <param name="tax"></param>
        /// <param name="priceGroup"></param>
        /// <param name="pricePresentation"></param>
        /// <param name="date"></param>
        /// <param name="person"></param>
        /// <param name="client"></param>
        /// <param name="currency"></param>
        /// <param name="currencyExchangeFactor"></param>
        /// <param name="discounts"></param>
        /// <param name="article"></param>
        /// <param name="chargedAmount"></param>
        /// <param name="selectedArticleHashcodes"></param>
        /// <param name="plannedInstallationDate"></param>
        /// <param name="costCenter"></param>
        /// <param name="counterCostCenter"></param>
        /// <param name="sourceWarehouse"></param>
        /// <param name="positionSubGroup"></param>
        /// <param name="defaultDiscountForFlatRates"></param>
        /// <param name="billingType"></param>
        /// <param name="summary"></param>
        /// <param name="processRentalScale"></param>
        /// <returns></returns>
        static Position CreatePositionForSummary(
            DataCollection dataCollection,
            List<WorkingDay> workingDays,
            PositionDayFactorType dayFactorType,
            decimal overwrittenDayFactor,
            Tax tax,
            PriceGroup priceGroup,
            PricePresentation pricePresentation,
            DateTime? date,
            Person person,
            Client client,
            Currency currency,
            decimal currencyExchangeFactor,
            Dictionary<ArticleType, decimal> discounts,
            ArticleSummary article,
            decimal chargedAmount,
            List<string> selectedArticleHashcodes,
            DateTime? plannedInstallationDate,
            CostCenter costCenter,
            CostCenter counterCostCenter,
            Warehouse sourceWarehouse,
            PositionSubGroup positionSubGroup,
            decimal? defaultDiscountForFlatRates,
            BillingType billingType,
            ArticleSummary summary = null,
            RentalScale processRentalScale = null)
        {
            var position = new Position();
            position.PositionType = PositionType.Article;
            position.Name = summary.Name;
            position.FormattedName = summary.FormattedName;
            position.Manufacturer = article.Manufacturer;
            position.ManufacturerName = article.ManufacturerName;
            position.IsRoom = article.IsRoom;
            position.IsCase = article.IsCase;
            position.Unit = article.Unit;
            position.SecondaryUnit = article.SecondaryUnit;
            position.SecondaryUnitExchangeFactor = article.SecondaryUnitExchangeFactor;
            position.UseTransportInsurance = article.UseTransportInsurance;
            position.IsSecondHand = article.IsSecondHand;

            // Summaries marked DefaultDaily are priced with CalculationBase.General, all others
            // with Dynamic. The same value goes to the price lookup below and onto the position.
            var calculationBase = CalculationBase.Dynamic;
            if (summary.DefaultDaily)
            {
                calculationBase = CalculationBase.General;
            }

            // The article number is the client-specific barcode of the article, not a summary
            // field.
            position.ArticleNumber = article.GetBarcode(client);
            position.IsCharged = true;
            position.IsDisposed = true;

            position.ArticleSummary = summary;

            position.IgnoreVolumes = summary.IgnoreDimensions;
            position.IgnoreWeights = summary.IgnoreWeights;
            position.NetWeight = summary.Weight;
            position.GrossWeight = summary.CaseWeight;
            position.NetVolume = summary.Volume;
            position.GrossVolume = summary.CaseVolume;

            // Summaries that do not allow decimal quantities get the amount rounded up, so 2.3
            // becomes 3 and 2.0 stays 2. Only this rounded value is used for the price lookup
            // below.
            if (summary.CanUseDecimalQuantities())
            {
                position.ChargedAmount = Convert.ToDecimal(chargedAmount);
            }
            else
            {
                position.ChargedAmount = Math.Ceiling(Convert.ToDecimal(chargedAmount));
            }

            // Selected hashcodes may belong to several summaries. Null instances and instances
            // whose SummaryHashcode differs from this summary are skipped, so each position holds
            // only its own instances.
            position.Articles.Clear();
            foreach (var articleInstanceHashcode in selectedArticleHashcodes)
            {
                var inst = dataCollection.ArticleInstances[articleInstanceHashcode];
                if (inst != null)
                {
                    if (inst.SummaryHashcode == summary.Hashcode)
                    {
                        var posArt = new PositionArticle(inst);

                        // An instance counts as under warranty when its warranty end is on or
                        // after the given date. When date is null, the lifted comparison is false
                        // and no warranty is flagged.
                        if (inst.ServiceWarrantyUntilDate != null && inst.ServiceWarrantyUntilDate.Value >= date)
                        {
                            posArt.IsWarranty = true;
                        }

                        position.Articles.Add(posArt);
                    }
                }
            }

            // A copy is taken so that swapping in the sub group's days never touches the caller's
            // list.
            var workingDaysToUse = workingDays.ToList();
            if (positionSubGroup != null)
            {
                position.SubGroupHashcode = positionSubGroup?.Hashcode;
                position.PositionSubGroup = positionSubGroup;

                if (positionSubGroup.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseOwnWorkingDays)
                {
                    // The sub group's own days are used only when it actually has some. An empty
                    // or null list falls back to the passed working days.
                    if (positionSubGroup.WorkingDays != null && positionSubGroup.WorkingDays.Count > 0)
                    {
                        workingDaysToUse = positionSubGroup.WorkingDays.ToList();
                    }
                }
            }
            // Billing type comes from the first non-null of the sub group, the passed billing type
            // and the position's current value.
            position.BillingType = positionSubGroup?.BillingType ?? billingType ?? position.BillingType;

            var workingDaysForSummary = new List<WorkingDay>();
            for (var i = 0; i < workingDaysToUse.Count; i++)
            {
                // Crew and transport summaries keep only Charged and Uncharged days, while every
                // other article type keeps all days. Kept days are cloned into fresh WorkingDay
                // objects, so the position never shares instances with the source list.
                if (!summary.ArticleType.In(ArticleType.Crew, ArticleType.Transport)
                    || workingDaysToUse[i].WorkingDayType.In(WorkingDayType.Charged, WorkingDayType.Uncharged))
                {
                    var info = new WorkingDay();
                    info.IsLoaded = true;
                    info.IsStored = false;
                    info.HasChanged = false;

                    workingDaysToUse[i].Clone(ref info);

                    // A cloned day without a type is treated as Charged.
                    if (info.WorkingDayType == null)
                    {
                        info.WorkingDayType = WorkingDayType.Charged;
                    }

                    workingDaysForSummary.Add(info);
                }

            }
            position.WorkingDays = workingDaysForSummary;

            // A rental scale passed by the caller wins. Otherwise it is resolved from the
            // position, which is why the summary and working days are assigned first. The day
            // factor is computed from the unfiltered workingDaysToUse, not from the filtered days
            // stored on the position.
            var processRentalScaleCalculated = processRentalScale ?? RentalScale.GetRentalScaleForPosition(dataCollection, position);
            position.RentalScale = processRentalScaleCalculated;
            position.DayFactor = RentalScale.CalculateFactor(processRentalScaleCalculated, workingDaysToUse);

            // The caller's day factor settings are the default. They are replaced when the summary
            // yields a non-Default type, with the override value coming back through the ref
            // argument that starts at 1.
            position.DayFactorType = dayFactorType;
            position.DayFactorOverrideValue = overwrittenDayFactor;

            var positionDayFactorInfo = 1M;
            var positionDayFactorType = PositionDayFactorType.GetDayFactorType(summary, ref positionDayFactorInfo);
            if (positionDayFactorType != PositionDayFactorType.Default)
            {
                position.DayFactorType = positionDayFactorType;
                position.DayFactorOverrideValue = positionDayFactorInfo;
            }

            if (summary.ArticleType == ArticleType.Crew)
            {
                // Crew purchasing uses a day factor computed without any rental scale.
                position.PurchasingPriceDayFactor = RentalScale.CalculateFactor(null, workingDaysToUse);
            }

            // Purchasing amount takes the unrounded charged amount. Rental and transport summaries
            // whose purchase quantity does not follow the sales quantity get 0 instead.
            position.PurchasingAmount = chargedAmount;
            if (summary.ArticleType.In(ArticleType.Rental, ArticleType.Transport) && !summary.PurchaseQuantityEqualsSalesQuantity)
            {
                position.PurchasingAmount = 0;
            }

            position.IsGeneralKickbackable = summary.IsGeneralKickbackable;

            position.PriceGroup = priceGroup;
            position.PricePresentation = pricePresentation;
            position.DynamicAmount = 1M;
            position.CalculationBase = calculationBase;
            position.Currency = currency;
            position.CurrencyExchangeFactor = currencyExchangeFactor;

            var isFlatRate = false;
            var isSkonto = false;
            var articleDiscount = 0M;

            position.PurchasingPriceNormalized = summary.AveragePurchasingPriceNormalized;
            // The price lookup also reports, through out parameters, whether the price is a flat
            // rate, whether skonto applies and any article-specific discount.
            position.SinglePrice = ArticleController.GetPriceForPriceGroup(dataCollection.Configuration, summary,
                priceGroup, calculationBase, pricePresentation, tax, date, person, client, position.ChargedAmount, out isFlatRate,
                out isSkonto, out articleDiscount);

            // A discount is only filled in for flat-rate prices on a position whose discount is
            // still 0. An article discount above 0 from the price lookup wins, and otherwise the
            // capped discount for the article type is used.
            if (isFlatRate && position.Discount == 0)
            {
                if (articleDiscount > 0)
                {
                    position.Discount = articleDiscount;
                }
                else
                {
                    SetDiscountForPositionByArticleDiscounts(client, discounts, article, position);
                }
            }

            if (position.BillingType == BillingType.FlatRate)
            {
                // Reads the undiscounted first-day subtotal, so it must stay after the price and
                // discount steps above.
                position.DailyFlatRate = position.SubtotalNetFirstDayNotDiscounted;
            }

            position.Skonto = isSkonto;

            // An income account found for the article supplies the tax, and the position is marked
            // as taking its account from the article. Without one, the passed tax is used.
            var account = GetIncomeAccountFromArticle(dataCollection, person, article);
            if (account != null)
            {
                position.IsAccountFromArticle = true;
                position.SetTax(account.Tax, false);
                position.SetAccount(account);
            }
            else
            {
                position.SetTax(tax, false);
            }

            // The summary's own cost centers take precedence over the passed ones, and either is
            // then resolved to the variant for the source warehouse.
            position.CostCenter = CostCenterController.GetWarehouseSpecificCostCenter(dataCollection, summary.CostCenter ?? costCenter, sourceWarehouse);
            position.CounterCostCenter = CostCenterController.GetWarehouseSpecificCostCenter(dataCollection, summary.CounterCostCenter ?? counterCostCenter, sourceWarehouse);

            // The summary's DefaultImage is used first, then the first image flagged IsDefault.
            // ShowImage is set only when one of them is found.
            if (summary.DefaultImage != null)
            {
                position.Image = summary.DefaultImage;
                position.ShowImage = true;
            }
            else if (summary != null)
            {
                position.Image = summary.Images?.FirstOrDefault(i => i.IsDefault);
                if (position.Image != null)
                {
                    position.ShowImage = true;
                }
            }

            position.Info = summary.Info;
            position.Info2 = summary.Info2;
            position.Info3 = summary.Info3;
            position.FormattedInfo = summary.FormattedInfo;
            position.FormattedInfo2 = summary.FormattedInfo2;
            position.FormattedInfo3 = summary.FormattedInfo3;
            position.Taric = summary.Taric;
            position.CountryOfOrigin = summary.CountryOfOrigin;

            TranslationController.CopyTranslations(summary, position);

            // The current user is recorded both as creator and as last modifier.
            position.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            position.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
            position.PlannedInstallationDate = plannedInstallationDate;

            position.PurchaseQuantityEqualsSalesQuantity = summary.PurchaseQuantityEqualsSalesQuantity;

            // These flags mark the position as loaded but not yet stored and unchanged, matching
            // the cloned working days above.
            position.IsLoaded = true;
            position.IsStored = false;
            position.HasChanged = false;

            return position;
        }

        /// <summary>
        /// Sets discount for a position based on the given article type discounts, limited by the article's maximum discount.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="discounts"></param>
        /// <param name="article"></param>
        /// <param name="pos"></param>
        public static void SetDiscountForPositionByArticleDiscounts(Client client, Dictionary<ArticleType, decimal> discounts, ArticleSummary article, Position pos)
        {
            // The type discount is taken as at least 0 and then capped by the client-specific
            // maximum for the article. For example, a type discount of 15 with a maximum of 10
            // gives 10, and a type discount of -5 becomes 0 before the cap.
            var calculatedDiscount = 0M;
            var calculatedDiscountInternal = 0M;

            var maxDiscount = article.GetMaximumDiscount(client);

            calculatedDiscountInternal = Math.Max(calculatedDiscountInternal, ArticleController.GetDiscountForArticleType(discounts, article?.ArticleType));

            if (calculatedDiscountInternal > maxDiscount)
            {
                calculatedDiscount = maxDiscount;
            }
            else
            {
                calculatedDiscount = calculatedDiscountInternal;
            }

            // Overwrites any discount already on the position.
            pos.Discount = calculatedDiscount;
        }

        /// <summary>
        /// Gets the discounts from a gieven person or the default discounts for a null person.
        /// </summary>
        /// <param name="person"></param>
        /// <returns></returns>
        public static Dictionary<ArticleType, decimal> GetDiscountsForPerson(Person person)
        {
            // A null person gets the static Person.DefaultDiscounts table. Otherwise the person's
            // own Discounts table is returned.
            var discounts = Person.DefaultDiscounts;
            if (person != null)
            {
                discounts = person.Discounts;
            }

            return discounts;
        }

        /// <summary>
        /// Updates the booked and coming quanties for all mass articles in a given process positions.
        /// </summary>
        /// <param name="process"></param>
        public static void UpdateBookedComingQuantityForArticles(Process process)
        {
            // Only mass-article summaries are collected, and Distinct removes duplicate entries so
            // that each summary is recalculated and saved once even when several positions share
            // it.
            var articles = process.Positions
                .Where(pos =>
                pos.ArticleSummary != null && pos.ArticleSummary.ManagementType == ArticleManagementType.MassArticle)
                .Select(pos => pos.ArticleSummary)
                .Distinct()
                .ToList();

            // Helper data for all collected articles is fetched in one call and grouped by article
            // hashcode for the loop below.
            var lookup = ArticleSummary.GetComingQuantityHelpers(DataCollection.CurrentInstance, articles);

            foreach (var article in articles)
            {
                if (article != null && article.ManagementType == ArticleManagementType.MassArticle)
                {
                    // Each calculation gets its own list built from the same lookup group.
                    article.CalculatedBookedQuantity(lookup[article.Hashcode].ToList());
                    article.CalculatedComingQuantity(lookup[article.Hashcode].ToList());
                }
            }

            // All recalculated articles are saved together in one call after the loop.
            DataCollection.CurrentInstance.GenericStorableController.Save(articles.ToList());
        }

        /// <summary>
        /// Provides methods to clone all templates from an existing Process to a new created Process.
        /// </summary>
        /// <param name="currentInstance"></param>
        /// <param name="sourceProcess"></param>
        /// <param name="targetProcess"></param>
        internal static void CloneTemplatesForProcess(DataCollection currentInstance, Process sourceProcess, Process targetProcess)
        {
            // A source process without templates leaves the target untouched.
            if (sourceProcess.ProcessTemplates.Count > 0)
            {
                var processTemplates = new List<ProcessTemplate>();

                for (var i = 0; i < sourceProcess.ProcessTemplates.Count; i++)
                {
                    // Each copy points to the same template as the source entry but is owned by
                    // the target process. It is flagged as loaded and not yet stored.
                    var processTemplate = new ProcessTemplate();
                    processTemplate.TemplateHashcode = sourceProcess.ProcessTemplates[i].TemplateHashcode;
                    processTemplate.OwnerHashcode = targetProcess.Hashcode;
                    processTemplate.IsLoaded = true;
                    processTemplate.IsStored = false;
                    processTemplate.HasChanged = false;
                    processTemplates.Add(processTemplate);
                    // Each new entry is handed to the storing processor and registered in the
                    // global template collection of DataCollection.CurrentInstance, not in the
                    // currentInstance parameter.
                    StoringProcessor.HandleStorable(processTemplate);
                    DataCollection.CurrentInstance.ProcessTemplates.Add(processTemplate);
                }
                
                // The target's list is extended only after all copies have been created and
                // registered.
                targetProcess.ProcessTemplates.AddRange(processTemplates);
            }
        }
    }
}
