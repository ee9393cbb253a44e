/*
 * Turns selected supplies into new supply-article positions that another process can take over,
 * and links each new position to its source position and process. It also picks the expense
 * account for a supply from the supplier's and the current user's countries. It sends a
 * disposition-error reminder for a process. Finally, it archives or deletes a process's temporary
 * articles and then reloads and stores every process that references them. The helper-based
 * CreatePositionsFromSupplies does the real work, and the overload that takes a plain supply list
 * forwards to it with values taken from the target process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using IxriNo.Core.Models;
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        // Create a list of helpers or `Position`objects that can be passed on to another process when the respective
        // Supply objects are passed on
        public static List<Position> CreatePositionsFromSupplies(
            DataCollection dataCollection, 
            List<SelectionHelper<Supply, Position>> supplyHelpers,
            List<WorkingDay> workingDays,
            Warehouse sourceWarehouse,
            Warehouse targetWarehouse,
            Process targetProcess, 
            Person supplier, 
            CostCenter costCenter, 
            CostCenter counterCostCenter,
            PositionSubGroup positionSubGroup,
            decimal? defaultDiscountForFlatRates,
            BillingType billingType,
            bool includePrices = false,
            bool createExternalArticles = false,
            bool externalArticlesAreConfirmed = false,
            bool includeOrderScale = false, 
            BasicProcessConnector processConnector = null,
            BasicPositionConnector positionConnector = null, 
            bool useOriginalPositionWorkingDays = false)
        {
            // Each selection helper yields exactly one position, in input order. Content is the
            // supply and Content2 is the optional source position; SelectedQuantity becomes the
            // charged amount.
            List<Position> result = new List<Position>();
            // The "GENERAL" calculation base is looked up once and then assigned to every position
            // created in the loop.
            CalculationBase generalCalculationBase = CalculationBase.GetCalculationBase(dataCollection.Configuration, "GENERAL");
            for (int i = 0; i < supplyHelpers.Count; i++)
            {
                Position order = new Position();
                order.PositionType = PositionType.SupplyArticle;
                order.CreateExternalArticles = createExternalArticles;
                order.TargetWarehouse = supplyHelpers[i].Content.TargetWarehouse;
   
                if (supplyHelpers[i].Content2 != null)
                {
                    // When a caller passes a positionConnector, the link is made through it and
                    // tagged as an Order connection. Otherwise OrderConnectionController links the
                    // positions directly. The same pattern is used for process links and product
                    // positions below.
                    if (positionConnector != null)
                    {
                        positionConnector.Connect(supplyHelpers[i].Content2, order, con => con.NodeConnectionType = PositionNodeConnectionType.Order);
                    }
                    else
                    {
                        OrderConnectionController.Connect(dataCollection, supplyHelpers[i].Content2, order);
                    }
                  
                    order.Pos = supplyHelpers[i].Content2.Pos;
                    order.IsDirectDelivery = supplyHelpers[i].Content2.IsDirectDelivery;
                    order.SourcePositionHashcode = supplyHelpers[i].Content2.Hashcode;

                    // A link between processes is only made when there is a target process.
                    // LinkedProcess is set in that same case only.
                    if (targetProcess != null)
                    {
                        if (processConnector != null)
                        {
                            processConnector.Connect(supplyHelpers[i].Content2.Process, targetProcess, con => con.NodeConnectionType = ProcessNodeConnectionType.Order);
                        }
                        else
                        {
                            OrderConnectionController.Connect(dataCollection, supplyHelpers[i].Content2.Process, targetProcess);
                        }
                            
                        order.LinkedProcess = supplyHelpers[i].Content2.Process;
                    }
                }

                // Helpers of the four-argument subtype carry an optional override warehouse in
                // Content3 and an internal note in Content4. The note is copied even when it is
                // null.
                if (supplyHelpers[i] is SelectionHelper<Supply, Position, Warehouse, string> eSProductionElement)
                {
                    if (eSProductionElement.Content3 != null)
                    {
                        order.TargetWarehouse = eSProductionElement.Content3;
                    }

                    order.InternalNote = eSProductionElement.Content4;
                }

                // Helpers whose Content3 is a Position add a second source position. The order is
                // linked to it and takes its incoterms, warehouse, handling days and delivery
                // date.
                if (supplyHelpers[i] is SelectionHelper<Supply, Position, Position> productElement)
                {
                    if (productElement.Content3 != null)
                    {
                        if (positionConnector != null)
                        {
                            positionConnector.Connect(productElement.Content3, order, con => con.NodeConnectionType = PositionNodeConnectionType.Order);
                        }
                        else
                        {
                            OrderConnectionController.Connect(dataCollection, productElement.Content3, order);
                        }
                           

                        order.IncoTerms = productElement.Content3.IncoTerms;
                        order.IncoTermsLocation = productElement.Content3.IncoTermsLocation;
                        order.TargetWarehouse = productElement.Content3.TargetWarehouse;
                        order.AdditionalHandlingDays = productElement.Content3.AdditionalHandlingDays;

                        // The delivery date is counted from the current date and time. For
                        // example, an ExpectedDeliveryDays of 14 gives a date 14 days from now,
                        // with the time of day kept.
                        order.DeliveryDate = DateTime.Now.AddDays(productElement.Content3.ExpectedDeliveryDays);

                        if (targetProcess != null)
                        {
                            if (processConnector != null)
                            {
                                processConnector.Connect(productElement.Content3.Process, targetProcess, con => con.NodeConnectionType = ProcessNodeConnectionType.Order);
                            }
                            else
                            {
                                OrderConnectionController.Connect(dataCollection, productElement.Content3.Process, targetProcess);
                            }
                               
                        }
                    }
                }

                order.ArticleSummary = supplyHelpers[i].Content.Summary;
                order.ArticleNumber = supplyHelpers[i].Content.ExternalArticleNumber;
                order.Name = supplyHelpers[i].Content.ExternalName;

                // All four RTF fields get the same wrapped name. For a name of "Cable" each field
                // becomes RtfBlockStart, then " Cable", then RtfBlockEnd.
                order.FormattedName = $"{RtfController.RtfBlockStart} {order.Name}{RtfController.RtfBlockEnd}";
                order.FormattedNameTranslated = $"{RtfController.RtfBlockStart} {order.Name}{RtfController.RtfBlockEnd}";
                order.FormattedText = $"{RtfController.RtfBlockStart} {order.Name}{RtfController.RtfBlockEnd}";
                order.FormattedTextTranslated = $"{RtfController.RtfBlockStart} {order.Name}{RtfController.RtfBlockEnd}";

                // The "OrderScaleInfoText" translation is used as a format string, with the order
                // scale's display name as its argument. Info is left untouched when
                // includeOrderScale is false or the article has no order scale.
                if (includeOrderScale && order.ArticleSummary.OrderScale != null)
                {
                    order.Info = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("OrderScaleInfoText"), order.ArticleSummary.OrderScale.DisplayName);
                    order.FormattedInfo = $"{RtfController.RtfBlockStart} {order.Info} {RtfController.RtfBlockEnd}";
                }

                order.IsCharged = true;
                order.IsDisposed = true;
                order.ChargedAmount = supplyHelpers[i].SelectedQuantity;
                order.Supply = supplyHelpers[i].Content;
                order.Manufacturer = supplyHelpers[i].Content.Summary.Manufacturer;
                order.ManufacturerName = supplyHelpers[i].Content.Summary.ManufacturerName;
                order.DocumentIdentifier = supplyHelpers[i].Content.OfferIdentifier;
                order.DocumentDate = supplyHelpers[i].Content.OfferDate;
                order.Document = supplyHelpers[i].Content.Offer;
                if (supplyHelpers[i].Content2 != null)
                {
                    order.FileSystemOfferPath = supplyHelpers[i].Content2.FileSystemOfferPath;
                    order.IsPlannedOrder = supplyHelpers[i].Content2.IsPlannedOrder;
                }
                order.IsCheckedTechnically = ReleaseStatus.Undefined;
                order.IsCheckedFinancially = ReleaseStatus.Undefined;
                // The caller's working days are copied into a new list. Later steps can then
                // replace workingDaysOrder without touching the caller's list.
                List<WorkingDay> workingDaysOrder = workingDays.ToList();
                if (positionSubGroup != null)
                {
                    order.SubGroupHashcode = positionSubGroup?.Hashcode;
                    order.PositionSubGroup = positionSubGroup;
                    // A sub group's own working days replace the passed ones only when its
                    // variation asks for that and its list is non-empty.
                    if (positionSubGroup.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseOwnWorkingDays
                        && positionSubGroup.WorkingDays != null && positionSubGroup.WorkingDays.Count > 0)
                    {
                        workingDaysOrder = positionSubGroup.WorkingDays.ToList();
                    }
                }

                // Billing type precedence is sub group, then the parameter, then the position's
                // existing value. For example, with no sub group and a FlatRate parameter the
                // result is FlatRate.
                order.BillingType = positionSubGroup?.BillingType ?? billingType ?? order.BillingType;

                // Crew articles that have a source position take that position's working days.
                // This overrides both the passed days and the sub group's days, and the list may
                // be null.
                if (supplyHelpers[i].Content2 != null && supplyHelpers[i].Content.Summary.ArticleType == ArticleType.Crew)
                {
                    workingDaysOrder = supplyHelpers[i].Content2.WorkingDays;
                }
                // A null list leaves the order with an empty working-day list.
                List<WorkingDay> orderWorkingDays = new List<WorkingDay>();
                if (workingDaysOrder != null)
                {
                    for (int j = 0; j < workingDaysOrder.Count; j++)
                    {
                        WorkingDay orderWorkingDay = new WorkingDay();
                        orderWorkingDay.IsLoaded = true;
                        orderWorkingDay.IsStored = false;
                        orderWorkingDay.HasChanged = false;

                        // Each day is cloned into a fresh WorkingDay, so the new position gets its
                        // own instances.
                        workingDaysOrder[j].Clone(ref orderWorkingDay);

                        // Days without a type default to Charged.
                        if (orderWorkingDay.WorkingDayType == null)
                        {
                            orderWorkingDay.WorkingDayType = WorkingDayType.Charged;
                        }
                        orderWorkingDays.Add(orderWorkingDay);
                    }
                }

                // The supplier comes from the parameter first. If that is null, it comes from the
                // person whose hashcode is the target process person's SourceHashcode, and last
                // from the supply's own supplier. Because the parameter itself is assigned, a
                // supplier resolved for the first helper is reused for every later helper.
                supplier ??= dataCollection.GetPerson(targetProcess?.Person?.SourceHashcode, true) ?? supplyHelpers[i].Content.Supplier;
                Account account = GetExpenseAccountFromSupply(dataCollection, supplier, supplyHelpers[i].Content);
                // An account with a tax sets both the account and its tax, and marks the account
                // as coming from the article. Otherwise the tax is taken from the supply.
                if (account != null && account.Tax != null)
                {
                    order.SetAccount(account);
                    order.IsAccountFromArticle = true;
                    order.SetTax(account.Tax, false);
                }
                else
                {
                    order.SetTax(supplyHelpers[i].Content.Tax, false);
                }

                order.WorkingDays = orderWorkingDays;
                order.SetAccount(account);
                order.DayFactorType = PositionDayFactorType.IgnoreDayFactor;
                order.DynamicAmount = 1;
                order.CalculationBase = generalCalculationBase;
                order.Taric = supplyHelpers[i].Content.Summary.Taric;
                order.CountryOfOrigin = supplyHelpers[i].Content.Summary.CountryOfOrigin;
                // The supply's own cost centers win over the ones passed in.
                order.CostCenter = supplyHelpers[i].Content.CostCenter ?? costCenter;
                order.CounterCostCenter = supplyHelpers[i].Content.CounterCostCenter ?? counterCostCenter;

                // A target process dictates currency and exchange factor. Without one, the
                // supply's currency is used.
                if (targetProcess != null)
                {
                    order.Process = targetProcess;
                    order.Currency = targetProcess.Currency;
                    order.CurrencyExchangeFactor = targetProcess.CurrencyExchangeFactor;
                }
                else
                {
                    order.Currency = supplyHelpers[i].Content.Currency;
                    order.CurrencyExchangeFactor = supplyHelpers[i].Content.CurrencyExchangeFactor;
                }

                order.PricePresentation = supplyHelpers[i].Content.PricePresentation;
                order.Unit = order.ArticleSummary.Unit;
                order.SecondaryUnit = order.ArticleSummary.SecondaryUnit;
                order.SecondaryUnitExchangeFactor = order.ArticleSummary.SecondaryUnitExchangeFactor;
                order.IsRoom = order.ArticleSummary.IsRoom;
                order.IsCase = order.ArticleSummary.IsCase;
                // The parent hashcode is copied from the source position. It is null when there is
                // no source position.
                order.ParentPositionHashcode = supplyHelpers[i].Content2?.ParentPositionHashcode;

                // Prices are only filled when requested. DayFactor is the number of charged days
                // in the order's working days.
                if (includePrices)
                {
                    order.DayFactor = WorkingDay.GetAmountChargedDays(order.WorkingDays);
                    order.SinglePrice = supplyHelpers[i].Content.PurchasingListPriceNormalized;
                    order.SourceSinglePrice = order.SinglePrice;
                    order.Discount = supplyHelpers[i].Content.Discount;
                    // The flat-rate daily amount is read only after the single price and discount
                    // have been assigned above.
                    if (order.BillingType == BillingType.FlatRate)
                    {
                        order.DailyFlatRate = order.SubtotalNetFirstDayNotDiscounted;
                    }
                }

                // The position is marked as created and last modified by the current user. Its
                // flags say it is loaded, not yet stored and unchanged.
                order.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
                order.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;
                order.IsLoaded = true;
                order.IsStored = false;
                order.HasChanged = false;

                result.Add(order);
            }
            // This runs once on the complete list after the loop, so it sees every created
            // position together.
            Process.ReplaceReferenceParentHashcodeFromCopiedPosition(result);
            return result;
        }

        public static void SendDispositionErrorNotification(Process process)
        {
            // The reminder uses the "TitleDispositionStatusChanged" translation as its title. Its
            // text is the "DispositionStatusChanged" translation formatted with the process's
            // event name. Its setting is the first reminder setting whose numeric value matches
            // DispositionError.
            CyraRex.Controller.ReminderController.CreateAndStoreReminderForReminderSettings(
                                                                           DataCollection.CurrentInstance,
                                                                           ReminderType.Reminder,
                                                                           DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("TitleDispositionStatusChanged"),
                                                                           null,
                                                                           string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DispositionStatusChanged"), process.EventName),
                                                                           DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(srs => srs.SettingName.NumericValue == SettingsReminderSettingName.DispositionError.NumericValue).SettingName,
                                                                           process);
        }

        /// <summary>
        /// Returns null when the supply is null, or when no supplier country can be found even with
        /// the default country. Otherwise it returns one of the supply's four expense accounts.
        /// </summary>
        public static Account GetExpenseAccountFromSupply(DataCollection dataCollection, Person supplier, Supply supply)
        {
            Account accountResult = null;
            if (supply != null)
            {
                // Fiscal-unity suppliers always get the fiscal-unity account, whatever their
                // country.
                if (supplier.IsFiscalUnity)
                {
                    accountResult = supply.FiscalUnityExpenseAccount;
                }
                else
                {
                    // When the supplier or the current user has no country, the configured default
                    // country is used in its place.
                    Country supplierCountry = supplier.Country ?? dataCollection.IxriNoSettings.DefaultCountry;
                    Country authorCountry = dataCollection.CurrentUser.Country ?? dataCollection.IxriNoSettings.DefaultCountry;
                    
                    // This might happen during initialization
                    if (supplierCountry != null)  
                    {
                        // Countries are compared by ISO code. A supplier in the user's own country
                        // gets the national account.
                        if (authorCountry.IsoCode == supplierCountry.IsoCode)
                        {
                            accountResult = supply.NationalExpenseAccount;
                        }
                        else
                        {
                            // Foreign suppliers start with the international account. That is
                            // upgraded to the economic-union account when any group containing the
                            // user's country also contains the supplier's country. For example,
                            // two countries that share a group get the economic-union account,
                            // while a supplier outside every group of the user's country stays
                            // international.
                            accountResult = supply.InternationalExpenseAccount;
                            List<CountryGroup> countryGroupOfAuthor = dataCollection.GetCountryGroupsOfCountry(authorCountry);

                            if (countryGroupOfAuthor != null && countryGroupOfAuthor.Count > 0)
                            {
                                if (countryGroupOfAuthor.Any(cg => cg.IsCountryInGroup(supplierCountry)))
                                {
                                    accountResult = supply.EconomicUnionExpenseAccount;
                                }
                            }
                        }
                    }
                }
            }

            return accountResult;
        }


        [Obsolete("SelectionHelper nutzen")]
        public static List<Position> CreatePositionsFromSupplies(
            DataCollection dataCollection, 
            List<Supply> supplies,
            List<WorkingDay> workingDays,
            Process targetProcess, 
            Person supplier, 
            CostCenter costCenter,
            CostCenter counterCostCenter,
            PositionSubGroup positionSubGroup, 
            bool includePrices = false, 
            bool createExternalArticles = false,
            bool externalArticlesAreConfirmed = false, 
            bool includeOrderScale = true)
        {
            // Each supply is wrapped in a selection helper whose selected quantity is its
            // ChargedAmount. Warehouses, flat-rate discount and billing type come from the target
            // process, or are null without one. No connectors are passed, so
            // OrderConnectionController makes all links. Note that includeOrderScale defaults to
            // true here.
            return CreatePositionsFromSupplies(
                dataCollection, 
                SelectionHelper<Supply, Position>.CreateSelectableObjectList(supplies, s => s.ChargedAmount), 
                workingDays, 
                targetProcess?.SourceWarehouse, 
                targetProcess?.TargetWarehouse, 
                targetProcess, 
                supplier, 
                costCenter, 
                counterCostCenter, 
                positionSubGroup, 
                targetProcess?.DefaultDiscountForFlatRates,
                targetProcess?.BillingType,
                includePrices,
                createExternalArticles,
                externalArticlesAreConfirmed, 
                includeOrderScale
                );
        }

        /// <summary>
        /// Methode um temporäre Artikel anhand der DeliveryStatusHelper zu archivieren.
        /// Wenn der Artikel schon zugewiesen oder abgebucht wurde, wird der Artikel nur markiert.
        /// Log 6887
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="target"></param>
        public static void ArchiveTemporaryArticlesForProcess(
            DataCollection dataCollection,
            Process target)
        {

            // Every temporary article of the target is archived rather than deleted. Its hashcode
            // is collected so that the processes using it can be adjusted.
            List<ArticleInstance> temporaryArticlesOfProcess = GetTemporaryArticlesOfProcess(dataCollection, target);

            List<string> articleHashcodes = new List<string>();
            foreach (ArticleInstance instance in temporaryArticlesOfProcess)
            {
                // Add ArticleInstance to articleHashcodes
                articleHashcodes.Add(instance.Hashcode);
                instance.IsArchived = true;
                instance.HasChanged = true;

                // External transports that belong to transport articles are archived and stored
                // along with the article.
                if (instance.Summary.ArticleType == ArticleType.Transport && instance.Transport != null && instance.Transport.IsExternal)
                {
                    instance.Transport.IsArchived = true;
                    StoringProcessor.HandleStorable(instance.Transport);
                }

                StoringProcessor.HandleStorable(instance);
            }


            // Processes are only touched when at least one article was archived.
            if (articleHashcodes.Any())
            {
                List<string> includedProcessHashcodes = GetProcessesForTempArticles(dataCollection, articleHashcodes);

                // Delivery-status helpers are loaded once for all archived articles and keyed by
                // article hashcode.
                Dictionary<string, List<ArticleDeliveryStatusHelper>> deliveryStatusHelpers =
                    ArticleDeliveryStatusHelper.LoadHelperForArticles(dataCollection.Configuration, dataCollection.Client, articleHashcodes);

                // Duplicate process hashcodes are skipped, so each process is loaded, adjusted and
                // stored once.
                foreach (string processHashcode in includedProcessHashcodes.Distinct())
                {
                    Process process = dataCollection.Processes[processHashcode];

                    if (process != null)
                    {
                        // The process is loaded and augmented before its positions and articles
                        // are inspected.
                        process.Load();
                        process.AugmentAll(dataCollection);

                        // Position articles are only removed from confirmation processes. Other
                        // processes are just marked changed and stored.
                        if (process.ProcessVariation.In(ProcessVariation.Confirmation))
                        {
                            foreach (Position position in process.Positions.Where(pos =>
                                                                                       pos.Articles.Any(pa =>
                                                                                                            articleHashcodes.Contains(
                                                                                                                pa.Hashcode)))
                                                                  .ToList())
                            {
                                List<PositionArticle> toRemove = new List<PositionArticle>();
                                foreach (PositionArticle positionArticle in position.Articles)
                                {
                                    // An article is kept only if some delivery helper resolves to
                                    // a position whose root confirmation position is this position
                                    // and has a non-zero delivered quantity. Every other article
                                    // is removed.
                                    bool delete = true;
                                    if (deliveryStatusHelpers.TryGetValue(positionArticle.Hashcode, out List<ArticleDeliveryStatusHelper> articleDeliveryStatusHelpers))
                                    {
                                        foreach (ArticleDeliveryStatusHelper infoHelper in articleDeliveryStatusHelpers)
                                        {
                                            // When a helper holds only a position hashcode, that
                                            // position is loaded through the data collection on
                                            // demand.
                                            if (infoHelper.Position == null && !string.IsNullOrEmpty(infoHelper.PositionHashcode))
                                            {
                                                infoHelper.Position = dataCollection.Positions.EnsureLoaded(infoHelper.PositionHashcode);
                                            }

                                            if (infoHelper.Position != null)
                                            {
                                                Position rootPositionOfConfirmation = infoHelper.Position.GetRootConfirmationPosition();

                                                if (rootPositionOfConfirmation != null && rootPositionOfConfirmation.Hashcode == position.Hashcode && infoHelper.DeliveredQuantity != 0)
                                                {
                                                    // Wenn Artikel abgebucht wurde, dann NICHT löschen
                                                    delete = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (delete)
                                    {
                                        // Wenn Artikel nie abgebucht wurde, dann löschen
                                        toRemove.Add(positionArticle);
                                    }
                                }
                                // Removal happens in a second pass, so position.Articles is not
                                // modified while it is being enumerated.
                                foreach (PositionArticle positionArticle in toRemove)
                                {
                                    position.Articles.Remove(positionArticle);
                                }
                            }
                        }


                        // Every process found is marked changed and stored, including those whose
                        // positions were left unchanged.
                        process.HasChanged = true;
                        StoringProcessor.HandleStorable(process);
                    }
                }

            }

            // Temporary mass articles are cleaned up at the end, even when there were no temporary
            // articles.
            DeleteTemporaryMassArticleForProcess(target);
        }

        /// <summary>
        /// Methode um die temporären Artikel eines Prozesses zu löschen.
        /// Log 6201
        /// </summary>
        public static void DeleteTemporaryArticlesForProcess(
            DataCollection dataCollection,
            Process target)
        {
            // Unlike the archive method, this deletes the temporary articles for good. They are
            // removed from the in-memory collections before the storage delete.
            List<ArticleInstance> temporaryArticlesOfProcess = GetTemporaryArticlesOfProcess(dataCollection, target);

            List<ArticleInstance> toDelete = new List<ArticleInstance>();
            foreach (ArticleInstance instance in temporaryArticlesOfProcess)
            {
                toDelete.Add(instance);
                instance.IsDeleted = true;

                // External transports of transport articles are also deleted and removed from the
                // transport collection.
                if (instance.Summary.ArticleType == ArticleType.Transport && instance.Transport != null && instance.Transport.IsExternal)
                {
                    instance.Transport.IsDeleted = true;
                    dataCollection.TransportCollection.Remove(instance.Transport);
                    StoringProcessor.HandleStorable(instance.Transport);
                }

                if (dataCollection.ArticleInstances.Contains(instance))
                    dataCollection.ArticleInstances.Remove(instance);

                if (instance.Summary != null)
                    instance.Summary.ArticleInstances.Remove(instance);
            }


            // All collected articles are deleted in one call once the loop has flagged them.
            dataCollection.GenericStorableController.Delete(toDelete);

            if (toDelete.Any())
            {
                List<string> includedProcessHashcodes = GetProcessesForTempArticles(dataCollection, toDelete.Select(a => a.Hashcode).ToList());

                // The affected processes are loaded first, so the TryGetValue lookup below can
                // find them. Processes that still cannot be found are skipped.
                dataCollection.Processes.EnsureLoaded(includedProcessHashcodes.Distinct());

                foreach (string processHashcode in includedProcessHashcodes.Distinct())
                {

                    if (dataCollection.Processes.TryGetValue(processHashcode, out Process process))
                    {
                        // um sicherzustellen, dass wir die pa.Article.IsDeleted == true filtern können
                        process.Load();
                        process.AugmentAll(dataCollection);

                        // After reloading and augmenting, Update is called on each affected
                        // process so that it reflects the deleted articles.
                        process.Update();
                    }
                }
            }


            DeleteTemporaryMassArticleForProcess(target);
        }

    }
}
