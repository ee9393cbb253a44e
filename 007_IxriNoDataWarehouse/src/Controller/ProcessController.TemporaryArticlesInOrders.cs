/*
 * Keeps derived data of orders in step with their positions and prepares processes for order
 * proposal and billing checks. CheckTemporaryArticlesInOrders walks each position of an active
 * order and compares its charged amount with one of two things: temporary storage entries for mass
 * articles, or generated article instances for instance-managed articles. It changes whichever
 * does not match and passes the changes to StoringProcessor or GenericStorableController. The
 * proposal methods load processes, compute ordered quantities, attach related data through
 * AugmentAll and build window items. The billing checks walk receipt processes of an order, and
 * UpdateProcessPaidStatus recalculates payments from book entries and stamps customers' balance
 * update time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Data;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.Core.Storing.Models;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Acts only on orders that have no counter process and are neither archived nor deleted.
        /// Each position runs inside its own try, so a failing position is logged and the remaining
        /// positions are still processed.
        /// </summary>
        public static void CheckTemporaryArticlesInOrders(DataCollection dataCollection, Models.Storable.Process target)
        {
            if (dataCollection?.ArticleInstances != null && target != null && target.ProcessVariation == ProcessVariation.Order && target.Positions != null && target.CounterProcess == null && !target.IsArchived && !target.IsDeleted)
            {
                foreach (var position in target.Positions)
                {
                    try
                    {
                        // Mass articles are tracked as amounts rather than instances, so the
                        // order's demand is mirrored as temporary WarehouseStoragePlaceArticle
                        // entries tied to the order and supply. Purchase supplies and containers
                        // are left out.
                        if (position != null && position.ArticleSummary != null && position.ArticleSummary.ManagementType == ArticleManagementType.MassArticle && position.ArticleSummary.ArticleVariation != ArticleVariation.Container && position.Supply != null && !position.Supply.IsPurchase)
                        {
                            var summary = position.ArticleSummary;
                            // Stays 0 for a cancelled order, which leads the comparison below to
                            // delete the order's matching temporary entries.
                            var posQuantity = 0m;
                            if (!target.IsCancelled && !target.IsDeleted)
                            {
                                try
                                {
                                    // Adds up ChargedAmount over every position sharing this
                                    // summary, supply and working-day range, so duplicate
                                    // positions for one slot count together: charged amounts 3 and
                                    // 2 give 5. Each of those positions computes the same total
                                    // when its turn comes.
                                    posQuantity = target.Positions.Where(p => p.ArticleSummary == position.ArticleSummary && p.SupplyHashcode == position.SupplyHashcode && p.FirstWorkingDay == position.FirstWorkingDay && p.LastWorkingDay == position.LastWorkingDay).Sum(p => p.ChargedAmount);
                                }
                                catch (Exception ex)
                                {
                                    ex.Log("should");
                                    // The rethrow reaches the catch around the position, which
                                    // logs it and moves on to the next position.
                                    throw;
                                }
                            }
                            var storageQuantity = 0m;
                            // A missing list is replaced by an empty one, so the sum below yields
                            // 0 and the add branch can attach a new entry.
                            if (summary.WarehouseStoragePlaces == null)
                            {
                                summary.WarehouseStoragePlaces = new List<Models.Storable.WarehouseStoragePlaceArticle>();
                                ExceptionLog.Log("WarehouseStoragePlaces");
                            }
                            try
                            {
                                // Matches by order and supply only, without the working-day range
                                // that posQuantity and the update branch use.
                                storageQuantity = summary.WarehouseStoragePlaces.Where(wspa => wspa != null && wspa.IsTemporary && wspa.OrderHashcode == target.Hashcode && wspa.SupplyHashcode == position.SupplyHashcode).Sum(wspa => wspa.Amount);
                            }
                            catch (Exception ex)
                            {
                                // On failure storageQuantity stays 0, so the code may go on to the
                                // add branch.
                                ex.Log("current");
                            }

                            // Example: charged 5 with 3 stored sets the first matching entry to 5;
                            // charged 0 with 3 stored flags the entries deleted. Equal amounts
                            // need no change.
                            if (posQuantity != storageQuantity && storageQuantity > 0)
                            {
                                // Matches on order, supply and working-day range; the first entry
                                // carries the total and further entries are deleted. When none
                                // matches, the call below throws and the catch around this
                                // position logs it.
                                var warehouseStoragePlaces = summary.WarehouseStoragePlaces.Where(w => w != null && w.IsTemporary && !w.IsInUse && w.OrderHashcode == target.Hashcode && w.SupplyHashcode == position.SupplyHashcode && w.FirstAvailableDay == position.FirstWorkingDay && w.LastAvailableDay == position.LastWorkingDay).ToList();
                                var warehouseStoragePlace = warehouseStoragePlaces.FirstOrDefault();
                                if (posQuantity != 0)
                                {
                                    // Flagging both the entry and its summary as changed lets the
                                    // storing step pick up the new amount.
                                    warehouseStoragePlace.Amount = posQuantity;
                                    warehouseStoragePlace.HasChanged = true;
                                    summary.HasChanged = true;
                                }
                                else
                                {
                                    // The entry is only flagged as deleted; it stays in the
                                    // summary's list until it is stored.
                                    warehouseStoragePlace.IsDeleted = true;
                                }
                                foreach (var otherStoragePlace in warehouseStoragePlaces.Skip(1))
                                {
                                    otherStoragePlace.IsDeleted = true;
                                }
                                // Runs once per position, after every entry flag has been set.
                                StoringProcessor.HandleStorable(summary);
                            }
                            else if (posQuantity != storageQuantity && storageQuantity <= 0 && posQuantity > 0)
                            {
                                // Nothing is stored yet but the order has demand: a new temporary
                                // entry is built. Example: charged 4 with 0 stored gives an entry
                                // with Amount 4 for this supply and working-day range.
                                var warehouseStoragePlaceArticle = new WarehouseStoragePlaceArticle();
                                warehouseStoragePlaceArticle.Amount = posQuantity;
                                warehouseStoragePlaceArticle.ArticleSummary = summary;
                                warehouseStoragePlaceArticle.SummaryHashcode = summary.Hashcode;
                                warehouseStoragePlaceArticle.Supply = position.Supply;
                                warehouseStoragePlaceArticle.SupplyHashcode = position.SupplyHashcode;
                                warehouseStoragePlaceArticle.FirstAvailableDay = position.FirstWorkingDay;
                                warehouseStoragePlaceArticle.LastAvailableDay = position.LastWorkingDay;
                                warehouseStoragePlaceArticle.Order = target;
                                warehouseStoragePlaceArticle.OrderHashcode = target.Hashcode;
                                // Uses the first storage place whose warehouse is the order's
                                // source warehouse; FirstOrDefault gives null if there is none.
                                warehouseStoragePlaceArticle.WarehouseStoragePlace = dataCollection.WarehouseStoragePlaces.FirstOrDefault(wsp => wsp.Warehouse == target.SourceWarehouse);
                                // Temporary and not in use, so the update branch above, which
                                // filters on !IsInUse, can adjust the entry later.
                                warehouseStoragePlaceArticle.IsTemporary = true;
                                warehouseStoragePlaceArticle.IsInUse = false;
                                warehouseStoragePlaceArticle.IsConfirmed = false;
                                warehouseStoragePlaceArticle.IsStored = false;
                                warehouseStoragePlaceArticle.IsLoaded = true;
                                summary.HasChanged = true;
                                summary.WarehouseStoragePlaces.Add(warehouseStoragePlaceArticle);
                                StoringProcessor.HandleStorable(summary);
                            }
                        }
                        else if (position != null && position.ArticleSummary != null && position.CreateExternalArticles && position.ArticleSummary.ManagementType == ArticleManagementType.Instance && position.ArticleSummary.ArticleVariation != ArticleVariation.Container && position.Supply != null && position.Supply.Summary != null && position.ArticleSummary.ArticleType != ArticleType.Crew)
                        {
                            // Instance-managed articles with CreateExternalArticles set, apart
                            // from crew and containers, get one generated article per charged
                            // unit. The number source comes from the supply summary's article type
                            // and is used only for purchase supplies.
                            var generic = GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, position.Supply.Summary.ArticleType);
                            var posQuantity = 0;
                            if (!target.IsCancelled && !target.IsDeleted)
                            {
                                // The cast truncates: a charged amount of 2.7 counts as 2.
                                posQuantity = (int)position.ChargedAmount;
                            }
                            // position.Amount is the count that the charged quantity is compared
                            // against.
                            var length = position.Amount;

                            // Example: charged 5 and Amount 3 creates two articles; charged 1 and
                            // Amount 3 removes up to two.
                            if (posQuantity > length)
                            {
                                for (var i = 0; i < posQuantity - length; i++)
                                {
                                    // Passes the current user's hashcode, or an empty string when
                                    // there is no current user.
                                    var article = Supply.ConvertSupplyToExternalArticle(dataCollection.Configuration, dataCollection.Client, dataCollection.CurrentUser != null ? dataCollection.CurrentUser.Hashcode : string.Empty, position.Supply, target, position, position.WorkingDays, false);

                                    if (article != null)
                                    {
                                        // Purchase supplies produce internal articles that take a
                                        // reserved number instead of remaining external.
                                        if (position.Supply.IsPurchase)
                                        {
                                            article.IsExternal = false;
                                            article.ArticleNumber = generic.ReserveNumber();
                                        }

                                        if (position.Articles != null)
                                        {
                                            position.Articles.Add(new PositionArticle(article));
                                        }

                                        if (position.TemporaryArticles != null)
                                        {
                                            position.TemporaryArticles.Add(article);
                                        }

                                        position.HasChanged = true;
                                        // Adding the article to ArticleInstances makes it visible
                                        // to later lookups in the same collection.
                                        dataCollection.ArticleInstances.Add(article);

                                        // Transport articles carry a transport object that is also
                                        // added to the transport collection and stored on its own.
                                        if (article.Summary.ArticleType == ArticleType.Transport)
                                        {
                                            dataCollection.TransportCollection.Add(article.Transport);
                                            StoringProcessor.HandleStorable(article.Transport);
                                        }
                                    }
                                }

                                // The summary and all its instances are saved once, after the
                                // loop, rather than once per created article.
                                var summary = position.ArticleSummary;
                                dataCollection.GenericStorableController.Save(summary);
                                dataCollection.GenericStorableController.Save(summary.ArticleInstances, null);
                            }
                            else
                            {
                                if (posQuantity < length)
                                {
                                    if (position.TemporaryArticles != null && position.RemovedTemporaryArticles != null)
                                    {
                                        // Only temporary articles that are not available are
                                        // removed, at most the excess. If fewer qualify, fewer are
                                        // removed: an excess of 3 with one unavailable article
                                        // removes one.
                                        var articles = position.TemporaryArticles.Where(ta => !ta.IsAvailable).Take(length - posQuantity).ToList();
                                        foreach (var article in articles)
                                        {
                                            if (article != null)
                                            {
                                                // The article is flagged deleted and moved from
                                                // TemporaryArticles to RemovedTemporaryArticles, so
                                                // the position keeps a record of what it dropped.
                                                article.IsDeleted = true;
                                                position.TemporaryArticles.Remove(article);
                                                position.RemovedTemporaryArticles.Add(article);
                                                var positionArticle = position.Articles.FirstOrDefault(pa => pa.Article == article);

                                                if (positionArticle != null)
                                                {
                                                    positionArticle.IsDeleted = true;
                                                    // The link is detached from the position and removed
                                                    // from its list before it is handed to storing.
                                                    positionArticle.Position = null;
                                                    position.Articles.Remove(positionArticle);
                                                    StoringProcessor.HandleStorable(positionArticle);
                                                }

                                                dataCollection.ArticleInstances.Remove(article);
                                            }
                                        }

                                        var summary = position.ArticleSummary;

                                        if (summary != null)
                                        {
                                            // Removed instances are added to the summary without
                                            // duplicates. SaveArticles gets the summary's
                                            // instances whose hashcode matches a removed article.
                                            summary.RemovedArticleInstances.AddUniqueRange(articles.ToList());
                                            summary.SaveArticles(null, summary.ArticleInstances.Where(a => articles.Any(a2 => a2.Hashcode == a.Hashcode)).ToList());
                                            dataCollection.GenericStorableController.Save(summary);
                                            dataCollection.GenericStorableController.Save(summary.ArticleInstances, null);
                                        }
                                    }
                                }
                            }

                            // Runs for purchase processes whether or not the counts matched.
                            // Unconfirmed temporary articles take the position's delivery date,
                            // else the process's, else DateTime.MaxValue, as their first available
                            // day.
                            if (target.ProcessType == ProcessType.PurchaseProcess && position.TemporaryArticles != null)
                            {
                                foreach (var article in position.TemporaryArticles)
                                {
                                    var date = position.DeliveryDate ?? target.DeliveryDate ?? DateTime.MaxValue;
                                    if (!article.IsConfirmed && article.FirstAvailableDay != date)
                                    {
                                        article.FirstAvailableDay = date;
                                        article.HasChanged = true;
                                        StoringProcessor.HandleStorable(article);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs the exception against the position, so the loop continues with the
                        // next one.
                        ex.Log(position);
                    }
                }
            }
        }

        /// <summary>
        /// Each process is loaded and its positions' ordered quantities are calculated before
        /// augmenting. This order keeps OrderedQuantity current for the proposal. Error messages
        /// are appended to errorTextList.
        /// </summary>
        public static List<OrderProcessWindowItem> GetOrderProposalPositionsForProcess(DataCollection dataCollection, List<Models.Storable.Process> selectedProcesses, ref List<string> errorTextList)
        {
            foreach (var process in selectedProcesses)
            {
                process.Load();
                OrderConnectionController.CalculatePositionOrderedQuantity(dataCollection, process, process.Positions);
            }

            AugmentAll(selectedProcesses, dataCollection);

            return GetOrderProposalPositions(dataCollection, selectedProcesses.SelectMany(process => process.Positions), ref errorTextList);
        }

        public static List<OrderProcessWindowItem> GetOrderProposalPositions(DataCollection dataCollection, IEnumerable<Models.Storable.Position> positions, ref List<string> errorTextList)
        {
            var resultItems = new List<OrderProcessWindowItem>();

            foreach (var position in positions)
            {
                if (position.PositionType == PositionType.Article && position.ArticleSummary != null)
                {
                    // Positions marked to be ignored for dispo are still proposed when they are
                    // optional.
                    if (position.IgnoreForDispo == false || position.OptionalPosition)
                    {
                        // Positions that use a centralized order position are not proposed.
                        if (!position.UseCentralizedOrderPosition)
                        {
                            // A supply counts when it has no ValidUntil or one in the future.
                            // Without such a supply an error text is added, but the item is still
                            // created.
                            if ((position.ArticleSummary.Supplies == null || position.ArticleSummary.Supplies.Count(s => !s.ValidUntil.HasValue || s.ValidUntil.HasValue && s.ValidUntil > DateTime.Now) == 0))
                            {
                                errorTextList.Add(string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMissingSupplyForOrder"), position.ArticleSummary.Name));
                            }
                            var oneResultItem = new OrderProcessWindowItem();
                            oneResultItem.Content = position;
                            oneResultItem.DisplayName = position.NameTranslated;
                            // Proposes what remains to be ordered: charged 10 and ordered 4 gives
                            // 6. Convert.ToInt32 rounds a decimal to the nearest even number (2.5
                            // becomes 2), and the result is negative when more was ordered than
                            // charged.
                            oneResultItem.SelectedQuantity = Convert.ToInt32(position.ChargedAmount - position.OrderedQuantity);
                            resultItems.Add(oneResultItem);
                        }
                    }
                }
            }

            return resultItems;
        }

        public static void AugmentAll(IEnumerable<Models.Storable.Process> selectedProcesses, DataCollection dataCollection, List<ArticleSummary> summariesIn = null)
        {
            // Expenditures with a process are grouped by process hashcode once, so each process
            // lookup below is direct.
            var expenditureLookup = dataCollection.Expenditures.Where(e => e.Process != null).ToLookup(s => s.Process.Hashcode);

            // Each hashcode is wrapped in single quotes with inner quotes doubled, then joined
            // with commas: a and b'c give 'a', 'b''c'. A null hashcode becomes ''.
            var processHashcodesSb = string.Join(", ", selectedProcesses.Select(t => "'" + (t.Hashcode ?? string.Empty).Replace("'", "''") + "'"));
            var expandedFilter = "ProcessHashcode IS NOT NULL AND ProcessHashcode IN (" + processHashcodesSb + ")";
            // Loads the results of the selected processes into dataCollection; the next line reads
            // them from ProcessKickbackProfitShareResults.
            dataCollection.GenericStorableController.LoadAll<ProcessKickbackProfitShareResult>(null, null, expandedFilter);

            var lookupProcessKickbackProfitShareResult = dataCollection.ProcessKickbackProfitShareResults.Where(e => !string.IsNullOrEmpty(e.ProcessHashcode)).ToLookup(s => s.ProcessHashcode);
            // Every process gets bank accounts, expenditures, profit share results, assignment,
            // shipping address and fee scale from the collections prepared above.
            foreach (var process in selectedProcesses)
            {
                AugmentBankAccounts(dataCollection.BankAccounts, process);
                AugmentExpenditures(expenditureLookup, process);
                AugmentProcessKickbackProfitShareResult(lookupProcessKickbackProfitShareResult, process);
                process.Assignment = dataCollection.GetAssignment(process.AssignmentHashcode);
                process.AugmentDefaultShippingAddress();
                process.ProjectFeeScale = dataCollection.ProjectFeeScales[process.ProjectFeeScaleHashcode];
            }
        }

        public static void AugmentProcessKickbackProfitShareResult(ILookup<string, ProcessKickbackProfitShareResult> processKickbackProfitShareResultLookup, Models.Storable.Process process)
        {
            // A process with no entries keeps whatever list it already had.
            if (processKickbackProfitShareResultLookup.Contains(process.Hashcode))
            {
                process.ProcessKickbackProfitShareResults = processKickbackProfitShareResultLookup[process.Hashcode].ToList();
            }
        }

        public static void AugmentExpenditures(ILookup<string, Expenditure> expendituresLookup, Models.Storable.Process process)
        {
            // A process absent from the lookup keeps its existing Expenditures, which the
            // positions below then filter.
            if (expendituresLookup.Contains(process.Hashcode))
            {
                process.Expenditures = expendituresLookup[process.Hashcode].ToList();
            }

            foreach (var p in process.Positions)
            {
                // Each position gets the process's expenditures whose PositionHashcode equals its
                // own; a position with an empty hashcode gets an empty list.
                p.Expenditures = process.Expenditures.Where(exp => !string.IsNullOrEmpty(p.Hashcode) && exp.PositionHashcode == p.Hashcode).ToList();
            }
        }

        public static void AugmentBankAccounts(StorableDictionary<BankAccount> bankAccountsDictionary, Models.Storable.Process process)
        {
            // Payments with an empty or unknown bank account hashcode keep their current
            // BankAccount.
            for (var i = 0; i < process.ProcessPayments.Count; i++)
            {
                if (!string.IsNullOrEmpty(process.ProcessPayments[i].BankAccountHashcode))
                {
                    if (bankAccountsDictionary.ContainsKey(process.ProcessPayments[i].BankAccountHashcode))
                    {
                        process.ProcessPayments[i].BankAccount = bankAccountsDictionary[process.ProcessPayments[i].BankAccountHashcode];
                    }
                }
            }
        }

        public static bool ValidateBillingInformationForOrder(DataCollection dataCollection, Models.Storable.Process process)
        {
            var result = true;
            // The order is loaded and augmented before its root hashcode is read.
            process.Load();
            process.AugmentAll(dataCollection);
            if (!string.IsNullOrEmpty(process.RootProcessHashcode))
            {
                // Loads the processes of the order's root through DataCollection.CurrentInstance;
                // the loop below reads dataCollection.Processes.
                ProcessSqlFilter.FilterNamed(dataCollection: DataCollection.CurrentInstance, rootProcessHashcodes: new List<string> { process.RootProcessHashcode });
            }

            // Only receipt processes of this order's root are checked; the first failure stops
            // the loop.
            foreach (var p in dataCollection.Processes.Where(p => p.ProcessType == ProcessType.ReceiptProcess && ((!string.IsNullOrEmpty(process.RootProcessHashcode) && p.RootProcessHashcode == process.RootProcessHashcode) || (!string.IsNullOrEmpty(process.Hashcode) && p.RootProcessHashcode == process.Hashcode))).ToList())
            {
                // A receipt counts when it shares the order's root or has the order itself as
                // root. With no receipts the result stays true.
                result = ValidateBillingInformationForReceipt(dataCollection, p);
                if (!result)
                {
                    break;
                }
            }
            return result;
        }

        public static bool ValidateBillingInformationForReceipt(DataCollection dataCollection, Models.Storable.Process process)
        {
            var result = true;
            process.Load();
            process.AugmentAll(dataCollection);
            // Article, supply article and service positions each need an invoice date other than
            // null, MinValue or MaxValue, plus an invoice number and invoice position. The first
            // position that lacks one gives false, and a receipt with no such positions passes.
            foreach (var pos in process.Positions.Where(p => p.PositionType.In(PositionType.Article, PositionType.SupplyArticle, PositionType.Service)))
            {
                if (pos.InvoiceDate != null && pos.InvoiceDate != DateTime.MinValue && pos.InvoiceDate != DateTime.MaxValue && !string.IsNullOrEmpty(pos.InvoiceNumber) && !string.IsNullOrEmpty(pos.InvoicePosition))
                {
                    continue;
                }

                result = false;
                break;
            }

            return result;
        }

        public static void UpdateProcessPaidStatus(DataCollection dataCollection, IEnumerable<Models.Storable.Process> processes, DateTime? lastBalanceUpdateTimeStamp = null)
        {
            // Empty input returns before any loading or timestamping.
            if (!processes.Any())
            {
                return;
            }

            if (!lastBalanceUpdateTimeStamp.HasValue)
            {
                // The default time is taken once, so every customer updated below gets the same
                // stamp.
                lastBalanceUpdateTimeStamp = DateTime.Now;
            }

            var bookEntryPaymentCalculator = new BookEntryPaymentCalculator();
            int outResultSetDataCount;
            // Loads book entries for the distinct persons resolved from each process's person
            // source hashcode, with int.MaxValue as the limit; the returned count is not used.
            BookEntrySqlFilter.Filter(dataCollection, null, processes.Select(pr => dataCollection.GetPerson(pr.Person.SourceHashcode)).Distinct().ToList(), int.MaxValue, out outResultSetDataCount);

            // Deleted book entries are left out of the base data. SetBaseData,
            // CollectAffectedProcesses and Calculate run in that order, so AffectedProcesses is
            // filled before the loop.
            bookEntryPaymentCalculator.SetBaseData(dataCollection.BookEntries.Where(b => !b.IsDeleted));

            bookEntryPaymentCalculator.CollectAffectedProcesses(processes);
            bookEntryPaymentCalculator.Calculate();
            var personSourceHashcodes = new List<string>();
            foreach (var process in bookEntryPaymentCalculator.AffectedProcesses)
            {
                // SavedProcesses keeps a process from being stored twice by this calculator.
                if (!bookEntryPaymentCalculator.SavedProcesses.Contains(process))
                {
                    bookEntryPaymentCalculator.SavedProcesses.Add(process);
                    StoringProcessor.HandleStorable(process);
                }

                // Person hashcodes are collected for every affected process, including ones
                // already saved, and reduced with Distinct below.
                personSourceHashcodes.Add(process.Person.SourceHashcode);
            }

            // Payments of the affected processes are reloaded after the processes were handed to
            // storing.
            ProcessPayment.LoadProcessPaymentsForProcesses(dataCollection.Configuration, dataCollection.Client, bookEntryPaymentCalculator.AffectedProcesses);

            foreach (var personSourceHashcode in personSourceHashcodes.Distinct())
            {
                var customer = dataCollection.GetPersonCustomer(personSourceHashcode);
                // Persons without a customer record are skipped.
                if (customer != null)
                {
                    customer.LastBalanceUpdate = lastBalanceUpdateTimeStamp;
                    customer.HasChanged = true;
                    StoringProcessor.HandleStorable(customer);
                }
            }
        }
    }
}
