/*
 * Builds linked processes between clients of one data collection and checks deliveries against
 * them. For every client that owns some of the disposed articles and has a Supplier,
 * CheckAndCreateClientOrder turns those articles into supply selections and inquiry processes. It
 * then mirrors each resulting order whose person points back to a client's supplier as an Offer
 * for that client, and the order and offer reference each other through CounterProcess.
 * HandleClientOrder does the same mirroring for one given order and also stores the offer.
 * ValidateClientOrdersForDelivery works the other way round, reporting foreign-owned articles on a
 * process that none of its connected orders contain. The code reads both the passed dataCollection
 * and the shared DataCollection.CurrentInstance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Helper;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Holds no state of its own; every method works only on the processes, articles and
    /// collections passed in or reachable through DataCollection.CurrentInstance.
    /// </summary>
    public static class ClientOrderController
    {
        /// <summary>
        /// determine whether an article may already be on a client order in the supplier --> this would lead to the creation of a process in the supplierData
        /// </summary>
        public static List<Process> CheckAndCreateClientOrder(DataCollection dataCollection, Process process, List<Position> positions, List<ArticleInstance> disposedArticles)
        {
            // Collects every process created below: both the inquiries from
            // CreateProcessesFromSupplies and the mirrored offers, so the list can hold more
            // entries than there are clients.
            var cods = new List<Process>();

            // Any exception is logged and the processes gathered up to that point are still
            // returned, so a failure for one client also skips all later clients.
            try
            {
                // Each pass handles the disposed articles owned by one client; disposedArticles
                // may have shrunk during earlier passes.
                foreach (var clientOrderData in dataCollection.Clients)
                {
                    var articles = new List<ArticleInstance>();

                    // An article must be owned by this client, which must have a Supplier; unless
                    // it is flagged IsExternalClientArticle, it must also be neither owned by nor
                    // currently at the process client.
                    articles.AddRange(disposedArticles.Where(a =>
                        a.OwningClient != null && (a.OwningClient?.Supplier != null && a.OwningClient == clientOrderData) &&
                        ((a.OwningClient != process.Client && a.CurrentClient != process.Client) || a.IsExternalClientArticle)
                    ));

                    // Clients without matching articles are skipped, so no empty inquiry is
                    // created for them.
                    if (articles.Count == 0)
                    {
                        continue;
                    }

                    var helpers = new List<SelectionHelper<Supply, Position>>();

                    // Every article yields its own helper with quantity 1, so two instances of the
                    // same summary give two selections pointing at the same supply.
                    foreach (var article in articles)
                    {
                        // Reuses an existing supply of the article's summary when its supplier is
                        // this client's supplier.
                        var supply = article.Summary.Supplies.FirstOrDefault(s => s.Supplier == clientOrderData.Supplier);

                        if (supply != null)
                        {
                            // Content2 is the first given position listing this article instance,
                            // or null when none does.
                            helpers.Add(new SelectionHelper<Supply, Position>()
                            {
                                Content = supply,
                                Content2 = positions.FirstOrDefault(p => p.Articles.Any(a => a.Article == article)),
                                SelectedQuantity = 1,
                                IsSelected = true,
                            });
                        }
                        else
                        {
                            // No supply exists for this supplier yet, so one is created for the
                            // summary before the selection is built.
                            supply = SupplyController.AddSupplyForSupplier(clientOrderData.Supplier, article.Summary, new List<IStorableBase>());

                            helpers.Add(new SelectionHelper<Supply, Position>()
                            {
                                SelectedQuantity = 1,
                                Content = supply,
                                Content2 = positions.FirstOrDefault(p => p.Articles.Any(a => a.Article == article)),
                                IsSelected = true,
                            });
                        }
                    }

                    // Filled by CreateProcessesFromSupplies with article instances that must be
                    // dropped afterwards.
                    var partialArticlesToRemove = new List<ArticleInstance>();

                    // Creates Inquiry processes for the current client from the selections,
                    // reusing the source process's working days and project. The text argument is
                    // built from the identifier and event name, e.g. identifier "A-100" and event
                    // "Fair" give " A-100 | Fair ".
                    var cod = ProcessController.CreateProcessesFromSupplies(dataCollection, dataCollection.CurrentClient, helpers, ProcessVariation.Inquiry, partialArticlesToRemove,
                        process.WorkingDays, true, false, process, null, process.Project, $" {process.Identifier} | {process.EventName} ", false, null, null, false, true);

                    // Returned instances leave the in-memory ArticleInstances and are flagged
                    // IsDeleted before the list is passed to StoringProcessor.HandleStorable
                    // below.
                    foreach (var article in partialArticlesToRemove)
                    {
                        dataCollection.ArticleInstances.Remove(article);
                        article.IsDeleted = true;
                    }

                    StoringProcessor.HandleStorable(partialArticlesToRemove);

                    // All created processes are returned, including those that get no mirrored
                    // offer below.
                    cods.AddRange(cod);

                    foreach (var order in cod.Where(p => DataCollection.CurrentInstance.Clients.Any(c => c.Supplier != null && c.Supplier.Hashcode == p.Person.SourceHashcode)))
                    {
                        var offerClient = DataCollection.CurrentInstance.Clients.FirstOrDefault(c => c.Supplier != null && c.Supplier.Hashcode == order.Person.SourceHashcode);

                        // The current client's Customer becomes the offer's person, so without one
                        // no offer is created.
                        if (DataCollection.CurrentInstance.CurrentClient.Customer != null)
                        {
                            var clientOffer = new Process();

                            clientOffer.HasChanged = true;
                            clientOffer.IsLoaded = true;
                            clientOffer.ProcessVariation = ProcessVariation.Offer;
                            clientOffer.Client = offerClient;
                            clientOffer.IsGrossPrice = order.IsGrossPrice;
                            clientOffer.Currency = order.Currency;

                            GenericNumber genericNumber;
                            // A charter order becomes a rental offer with cloned working days;
                            // every other type becomes a selling offer and leaves WorkingDays as
                            // it is. The number series is chosen by offer client, type and the
                            // Offer variation.
                            if (order.ProcessType == ProcessType.CharterProcess)
                            {
                                clientOffer.ProcessType = ProcessType.RentalProcess;
                                clientOffer.WorkingDays = WorkingDayController.CloneWorkingDays(order.WorkingDays, null);
                                genericNumber = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, offerClient, ProcessType.RentalProcess, ProcessVariation.Offer);
                            }
                            else
                            {
                                clientOffer.ProcessType = ProcessType.SellingProcess;
                                genericNumber = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, offerClient, ProcessType.SellingProcess, ProcessVariation.Offer);
                            }

                            clientOffer.SetPerson(DataCollection.CurrentInstance.CurrentClient.Customer);
                            // The identifier is reserved only after type, client and person are
                            // set, because the replacement list is built from the offer itself.
                            clientOffer.Identifier = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(clientOffer));
                            clientOffer.EventName = process.Identifier;

                            // The two processes point at each other, so either side can reach its
                            // counterpart.
                            order.CounterProcess = clientOffer;
                            clientOffer.CounterProcess = order;

                            var summaries = new List<ArticleSummary>();

                            foreach (var position in order.Positions)
                            {
                                ArticleSummary summary = null;

                                // A supply with an ExternalSummaryHashcode is resolved through
                                // that hash; otherwise its ArticleSummaryHashcode is used.
                                if (string.IsNullOrEmpty(position.Supply.ExternalSummaryHashcode))
                                {
                                    summary = dataCollection.GetArticleSummary(position.Supply.ArticleSummaryHashcode);
                                }
                                else
                                {
                                    summary = dataCollection.GetArticleSummary(position.Supply.ExternalSummaryHashcode);
                                }

                                // A summary that cannot be resolved makes this line throw, which
                                // ends the method through the catch.
                                summary.ChargedAmount = position.ChargedAmount;

                                summaries.Add(summary);

                                // Articles owned by the offer's client with this summary replace
                                // the order position's article list.
                                var summaryArticles = disposedArticles.Where(a =>
                                    a.OwningClient == clientOffer.Client && a.SummaryHashcode == summary.Hashcode).ToList();

                                position.Articles = PositionArticle.GetList(summaryArticles);
                                position.HasChanged = true;

                                order.PositionsLoaded = true;
                                order.HasChanged = true;
                            }

                            // Gross or net presentation follows the source process, not the order.
                            var pricePresentation = process.IsGrossPrice ? PricePresentation.Gross : PricePresentation.Net;

                            // One offer position set is built from the collected summaries with
                            // the offer's settings, the order's date, the current client and its
                            // customer, and the rental scale of the offer's person.
                            clientOffer.Positions.AddRange(ProcessController.CreatePositions(
                                DataCollection.CurrentInstance,
                                clientOffer.ProcessType,
                                clientOffer.WorkingDays,
                                clientOffer.DayFactorType,
                                clientOffer.OverwrittenDayFactor,
                                clientOffer.Tax,
                                clientOffer.Person?.PriceGroup,
                                pricePresentation,
                                order.Date,
                                DataCollection.CurrentInstance.CurrentClient.Customer,
                                DataCollection.CurrentInstance.CurrentClient,
                                clientOffer.Currency,
                                clientOffer.CurrencyExchangeFactor,
                                new Dictionary<ArticleType, decimal>(),
                                summaries,
                                null,
                                clientOffer.CostCenter,
                                clientOffer.CounterCostCenter,
                                clientOffer.SourceWarehouse,
                                null,
                                clientOffer.DefaultDiscountForFlatRates,
                                clientOffer.BillingType,
                                false,
                                false,
                                dataCollection.GetRentalScale(clientOffer.Person?.RentalScaleHashcode)));

                            foreach (var pos in clientOffer.Positions)
                            {
                                pos.Process = clientOffer;

                                // Disposed articles of the same summary as this offer position;
                                // they are attached only when at least one is an external client
                                // article.
                                var positionArticles = disposedArticles.Where(a => pos.ArticleSummary != null && a.SummaryHashcode == pos.ArticleSummary.Hashcode).ToList();

                                if (positionArticles.Any(i => i.IsExternalClientArticle))
                                {
                                    pos.Articles = PositionArticle.GetList(positionArticles);
                                }

                                pos.HasChanged = true;

                                disposedArticles = disposedArticles.Except(positionArticles).ToList();

                                // An order position with the same summary but a different price
                                // takes the offer's price, e.g. order 12.00 and offer 15.00 leave
                                // both at 15.00.
                                var cp = order.Positions.FirstOrDefault(p => p.ArticleSummary != null && pos.ArticleSummary != null && p.ArticleSummary == pos.ArticleSummary && p.SinglePrice != pos.SinglePrice);

                                if (cp != null)
                                {
                                    cp.SinglePrice = pos.SinglePrice;
                                }
                            }

                            // The offer is only returned here; unlike HandleClientOrder, it is
                            // neither stored nor added to Processes.
                            cods.Add(clientOffer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return cods;
        }
        
        /// <summary>
        /// Does nothing unless some client's Supplier matches the order's person and the current
        /// client has a Customer. Otherwise it builds the offer as above, also applying
        /// auxiliaries, linking the order to mainProcess, storing the offer and adding it to
        /// Processes. Unlike CheckAndCreateClientOrder, it leaves the order positions' articles
        /// untouched.
        /// </summary>
        public static void HandleClientOrder(DataCollection dataCollection, Process mainProcess, Process order)
        {
            if (DataCollection.CurrentInstance.Clients.Any(c => c.Supplier != null && c.Supplier.Hashcode == order.Person.SourceHashcode) && DataCollection.CurrentInstance.CurrentClient.Customer != null)
            {
                var offerClient = DataCollection.CurrentInstance.Clients.FirstOrDefault(c => c.Supplier != null && c.Supplier.Hashcode == order.Person.SourceHashcode);

                var clientOffer = new Process();

                clientOffer.HasChanged = true;
                clientOffer.IsLoaded = true;
                // Positions are built in memory below, so the offer counts as loaded and needs no
                // later position load.
                clientOffer.PositionsLoaded = true;
                clientOffer.ProcessVariation = ProcessVariation.Offer;
                clientOffer.Client = offerClient;
                clientOffer.IsGrossPrice = order.IsGrossPrice;
                clientOffer.Currency = order.Currency;

                GenericNumber genericNumber;

                if (order.ProcessType == ProcessType.CharterProcess)
                {
                    clientOffer.ProcessType = ProcessType.RentalProcess;
                    clientOffer.WorkingDays = WorkingDayController.CloneWorkingDays(order.WorkingDays, null);
                    genericNumber = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, offerClient, ProcessType.RentalProcess, ProcessVariation.Offer);
                }
                else
                {
                    clientOffer.ProcessType = ProcessType.SellingProcess;
                    genericNumber = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, offerClient, ProcessType.SellingProcess, ProcessVariation.Offer);
                }

                clientOffer.SetPerson(DataCollection.CurrentInstance.CurrentClient.Customer);
                clientOffer.Identifier = genericNumber.ReserveNumber(ProcessController.GetTextReplacementListForIdentifier(clientOffer));
                clientOffer.EventName = mainProcess.Identifier;

                // Runs before positions are built, because CreatePositions reads offer fields such
                // as Tax, cost centers, SourceWarehouse and BillingType.
                ProcessController.SetAuxiliariesForProcess(dataCollection, clientOffer.ProcessType, clientOffer.ProcessVariation, clientOffer, DataCollection.CurrentInstance.CurrentClient.Customer);
                
                // Records which process the order belongs to, besides the two-way CounterProcess
                // link.
                order.SourceProcessHashcode = mainProcess.Hashcode;
                order.CounterProcess = clientOffer;
                clientOffer.CounterProcess = order;

                var summaries = new List<ArticleSummary>();

                foreach (var position in order.Positions)
                {
                    ArticleSummary summary = null;

                    if (string.IsNullOrEmpty(position.Supply.ExternalSummaryHashcode))
                    {
                        summary = dataCollection.GetArticleSummary(position.Supply.ArticleSummaryHashcode);
                    }
                    else
                    {
                        summary = dataCollection.GetArticleSummary(position.Supply.ExternalSummaryHashcode);
                    }

                    summary.ChargedAmount = position.ChargedAmount;

                    summaries.Add(summary);
                }

                var pricePresentation = mainProcess.IsGrossPrice ? PricePresentation.Gross : PricePresentation.Net;

                clientOffer.Positions.AddRange(ProcessController.CreatePositions(
                                DataCollection.CurrentInstance,
                                clientOffer.ProcessType,
                                clientOffer.WorkingDays,
                                clientOffer.DayFactorType,
                                clientOffer.OverwrittenDayFactor,
                                clientOffer.Tax,
                                clientOffer.Person?.PriceGroup,
                                pricePresentation,
                                order.Date,
                                DataCollection.CurrentInstance.CurrentClient.Customer,
                                DataCollection.CurrentInstance.CurrentClient,
                                clientOffer.Currency,
                                clientOffer.CurrencyExchangeFactor,
                                new Dictionary<ArticleType, decimal>(),
                                summaries,
                                null,
                                clientOffer.CostCenter,
                                clientOffer.CounterCostCenter,
                                clientOffer.SourceWarehouse,
                                null,
                                clientOffer.DefaultDiscountForFlatRates,
                                clientOffer.BillingType,
                                false,
                                false,
                                dataCollection.GetRentalScale(clientOffer.Person?.RentalScaleHashcode)));
                
                foreach (var pos in clientOffer.Positions)
                {
                    pos.Process = clientOffer;

                    // Matches the first order position of the same summary whose price differs
                    // from this offer position.
                    var foundPos = order.Positions.FirstOrDefault(p => p.ArticleSummary != null && pos.ArticleSummary != null && p.ArticleSummary == pos.ArticleSummary && p.SinglePrice != pos.SinglePrice);

                    if (foundPos != null)
                    {
                        // A nonzero offer price wins, e.g. order 12 and offer 15 set the order to
                        // 15. A zero offer price takes the order's price instead, e.g. order 12
                        // and offer 0 set the offer to 12.
                        if (pos.SinglePrice != 0)
                        {
                            foundPos.SinglePrice = pos.SinglePrice;
                        }
                        else
                        {
                            pos.SinglePrice = foundPos.SinglePrice;
                        }
                        
                    }
                }

                // The offer is handed to storage first and then added to Processes without
                // duplicating an existing entry.
                StoringProcessor.HandleStorable(clientOffer);

                dataCollection.Processes.AddUnique(clientOffer);
            }
        }

        /// <summary>
        /// validate if delivery note process contains articles from other client orders. Client orders of these articles that do not contain the current delivery note process must be avoided.
        /// </summary>
        public static bool ValidateClientOrdersForDelivery(DataCollection dataCollection, Process sourceProcess, out string error)
        {
            // True means a problem was found and error holds the message; false means the process
            // passes or the check is switched off.
            bool result = false;
            error = null;

            // With client orders deactivated, the method returns false and a null error.
            if (dataCollection.IxriNoSettings.ActivateClientOrder)
            {
                // Gathers article instances on the process that are owned by a client other than
                // the process's own client.
                var articles = sourceProcess.Positions
                    .Where(p => p.Articles != null)
                    .SelectMany(p => p.Articles)
                    .Where(a => a.Article != null && a.Article.OwningClient != null && a.Article.OwningClient != sourceProcess.Client)
                    .Select(a => a.Article).ToList();

                if (articles.Count > 0)
                {
                    //validate client order (relation clientorder in own database, my be more than one)
                    var clientOrders = ProcessController.GetAllConnectedOrders(dataCollection, sourceProcess);
                    // Only connected processes of the Order variation count as client orders.
                    clientOrders = clientOrders.Where(p => p.ProcessVariation == ProcessVariation.Order).ToList();

                    if (clientOrders.Count > 0)
                    {
                        //Load positions
                        Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, clientOrders, false, false, true);

                        //check if a article is in the client order
                        var orderArticles = clientOrders
                            .SelectMany(p => p.Positions)
                            .Where(p => p.Articles != null)
                            .SelectMany(p => p.Articles)
                            .Select(a => a.Article).ToList();

                        // Collects foreign-owned articles that appear on no connected order and
                        // are not currently at the process's client.
                        var newWhInstances = new List<ArticleInstance>();

                        foreach (var localArticle in articles)
                        {
                            // Membership is checked against the articles on all loaded order
                            // positions together, so any one order covering an article is enough.
                            if (!orderArticles.Contains(localArticle))
                            {
                                if (localArticle.CurrentClient != sourceProcess.Client)
                                {
                                    newWhInstances.Add(localArticle);
                                }
                            }
                        }

                        if (newWhInstances.Count > 0)
                        {
                            result = true;
                            StringBuilder errorBuilder = new StringBuilder();
                            // The translated header comes first, followed by one entry per
                            // offending article in the form name and number, then the owning
                            // client in parentheses.
                            errorBuilder.Append(dataCollection.GetTranslation("ErrorValidateClientOrders"));

                            newWhInstances.ForEach(a => errorBuilder.AppendLine(a.NameAndNumber + " (" + a.OwningClient?.ToString() + ")"));

                            error = errorBuilder.ToString();
                        }
                    }
                }
            }

            // Stays false when there are no foreign articles, no connected orders or no offending
            // articles.
            return result;
        }
    }
}
