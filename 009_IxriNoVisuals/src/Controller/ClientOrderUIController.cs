/*
 * Runs the follow-up steps after one process has been converted into another, mainly for processes
 * that belong to a client order. HandleIntercompanySteps checks the source/target pair against
 * four conditions in turn: a confirmation target with a counter process gets a new order built
 * from that counter and linked to it both ways; an offer turned into a confirmation asks whether
 * to create a delivery note; a confirmation turned into a delivery note copies its articles onto
 * the counter process and that counter's source order, then converts the counter into a receipt
 * note; a receipt note sends articles owned by other clients back through a return delivery and
 * receipt note. Each change is persisted through StoringProcessor.HandleStorable, and the
 * conditions are not exclusive, so one call can run more than one block.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

namespace IxriNo.Visuals.Controller
{
    public static class ClientOrderUIController
    {
        /// <summary>
        /// Expects the process that was converted and the process the conversion produced; if
        /// either is null nothing happens.
        /// </summary>
        public static void HandleIntercompanySteps(Window owner, DataCollection dataCollection, Process sourceProcess, Process targetProcess)
        {
            if (sourceProcess == null || targetProcess == null)
            {
                return;
            }

            // Only the target is examined here, so this runs whatever kind of process the source
            // is.
            if (targetProcess.IsPartOfClientOrder && targetProcess.ProcessVariation == ProcessVariation.Confirmation && targetProcess.CounterProcess != null)
            {
                Process sourceProcessCheck = targetProcess.CounterProcess;
                Process newTargetProcess = null;
                ConvertProcessOptions options = new ConvertProcessOptions
                {
                    FullConversion = true,
                    OpenAfterConversion = false
                };
                // Builds an order from the target's current counter process without opening it;
                // the result comes back through newTargetProcess.
                ProcessUIController.ConvertProcess(owner, dataCollection, sourceProcessCheck, ProcessVariation.Order, out newTargetProcess, options);
                // The new order takes over the counter's SourceProcessHashcode, so it keeps the
                // same origin as the process it replaces.
                newTargetProcess.SourceProcessHashcode = sourceProcessCheck.SourceProcessHashcode;
                // The links are set in both directions, and the target's old counter link is
                // replaced by the new order.
                targetProcess.CounterProcess = newTargetProcess;
                newTargetProcess.CounterProcess = targetProcess;
                newTargetProcess.HasChanged = true;
                // The flag is set before the target is stored, so it is saved along with the new
                // counter link.
                targetProcess.SkipCalculateAndUpdateBaseProcessValuesByChangedConnectedPositions = true;
                StoringProcessor.HandleStorable(newTargetProcess);
                StoringProcessor.HandleStorable(targetProcess);
            }

            if (sourceProcess.IsPartOfClientOrder && sourceProcess.ProcessVariation == ProcessVariation.Offer && targetProcess.ProcessVariation == ProcessVariation.Confirmation)
            {
                string title = dataCollection.GetTranslation("ClientOrder");
                string message = dataCollection.GetTranslation("QuestionIntercomnpanyCreateDeliveryNote");
                // Any answer other than Yes skips the delivery note.
                var res = PopupControls.YesNoDialogue(owner, dataCollection.Configuration, message, title);

                if (res == MessageBoxResult.Yes)
                {
                    Process processConfirmation = null;
                    ConvertProcessOptions options = new ConvertProcessOptions
                    {
                        FullConversion = true,
                        OpenAfterConversion = false
                    };
                    // The new confirmation is itself the source of the delivery note, which is
                    // created without being opened.
                    ProcessUIController.ConvertProcess(owner, dataCollection, targetProcess, ProcessVariation.DeliveryNote, out processConfirmation, options);
                }
            }

            // Needs a counter process on the confirmation; that counter's SourceProcess is taken
            // as the order that also receives the articles.
            if (sourceProcess.IsPartOfClientOrder && sourceProcess.ProcessVariation == ProcessVariation.Confirmation && targetProcess.ProcessVariation == ProcessVariation.DeliveryNote && sourceProcess.CounterProcess != null)
            {
                Process deliveryProcessCounter = sourceProcess.CounterProcess;
                Process orderProcess = deliveryProcessCounter.SourceProcess;
                foreach (var position in sourceProcess.Positions)
                {
                    // First looks for a counter position that has no articles yet and the same
                    // ArticleSummary; failing that, takes any position whose summary lists a
                    // supply with that ExternalSummary. For example, if P1 has summary S but
                    // already holds articles and P2's summary has a supply with external summary
                    // S, then P2 is chosen.
                    Position targetPosition = deliveryProcessCounter.Positions.FirstOrDefault(p => p.Articles.Count == 0 && p.ArticleSummary == position.ArticleSummary);
                    if (targetPosition == null)
                    {
                        targetPosition = deliveryProcessCounter.Positions.FirstOrDefault(p => p.ArticleSummary != null && p.ArticleSummary.Supplies.Any(s => s.ExternalSummary == position.ArticleSummary));
                    }

                    if (targetPosition != null)
                    {
                        // ToList takes a snapshot of the source position's articles before any of
                        // them is changed.
                        foreach (ArticleInstance article in position.Articles.Select(a => a.Article).ToList())
                        {
                            targetPosition.Articles.Add(new PositionArticle(article));
                            // Each moved article goes to the counter's client, is marked available
                            // and is stored on its own.
                            article.CurrentClient = deliveryProcessCounter.Client;
                            article.IsAvailable = true;
                            article.HasChanged = true;
                            StoringProcessor.HandleStorable(article);
                        }
                        targetPosition.HasChanged = true;
                    }

                    // Unlike the counter lookup, this one does not require the order position to
                    // be empty.
                    Position positionOrder = orderProcess.Positions.FirstOrDefault(p => p.ArticleSummary == position.ArticleSummary);
                    if (positionOrder == null)
                    {
                        positionOrder = orderProcess.Positions.FirstOrDefault(p => p.ArticleSummary != null && p.ArticleSummary.Supplies.Any(s => s.ExternalSummary == position.ArticleSummary));
                    }

                    if (positionOrder != null)
                    {
                        // The same article instances are added to the order position as well, so
                        // each one ends up on both the counter and the order.
                        foreach (ArticleInstance article in position.Articles.Select(a => a.Article).ToList())
                        {
                            positionOrder.Articles.Add(new PositionArticle(article));
                        }
                        positionOrder.HasChanged = true;
                    }
                }

                // The order is stored before the counter process.
                orderProcess.HasChanged = true;
                StoringProcessor.HandleStorable(orderProcess);

                deliveryProcessCounter.HasChanged = true;
                StoringProcessor.HandleStorable(deliveryProcessCounter);



                // Blocks the calling thread for one second before the receipt note is created.
                Thread.Sleep(1000);
                ConvertProcessOptions options = new ConvertProcessOptions
                {
                    FullConversion = true,
                    OpenAfterConversion = false,
                    PreSelectedArticles = targetProcess.Positions.SelectMany(p => p.Articles).Select(a => a.Article).ToList()
                };
                Process deliveryNote = null;
                ProcessUIController.ConvertProcess(owner, dataCollection, deliveryProcessCounter, ProcessVariation.ReceiptNote, out deliveryNote, options);
            }

            // IsPartOfClientOrder is not checked here, so any confirmation or delivery note
            // converted into a receipt note goes through this block.
            if (sourceProcess.ProcessVariation == ProcessVariation.Confirmation || sourceProcess.ProcessVariation == ProcessVariation.DeliveryNote)
            {
                if (targetProcess.ProcessVariation == ProcessVariation.ReceiptNote)
                {
                    Process receitProcess = targetProcess;
                    // Groups the receipt's articles by owning client, skipping articles with no
                    // owner or owned by the receipt's own client. For example, a receipt for
                    // client A with x and y owned by B and z owned by A gives {B: [x, y]}.
                    Dictionary<Client, List<ArticleInstance>> clientArticles = new Dictionary<Client, List<ArticleInstance>>();
                    foreach (var position in receitProcess.Positions)
                    {
                        foreach (ArticleInstance article in position.Articles.Select(a => a.Article))
                        {
                            if (article.OwningClient != null && article.OwningClient != receitProcess.Client)
                            {
                                if (!clientArticles.ContainsKey(article.OwningClient))
                                {
                                    clientArticles.Add(article.OwningClient, new List<ArticleInstance>());
                                }
                                clientArticles[article.OwningClient].Add(article);
                            }
                        }
                    }

                    if (clientArticles.Count > 0)
                    {
                        Thread.Sleep(1000);
                        foreach (var pair in clientArticles)
                        {
                            // A fresh silent, partial conversion options object is built for each
                            // owning client.
                            var options = new ConvertProcessOptions()
                            {
                                FullConversion = false,
                                OpenAfterConversion = false,
                                SilentConversion = true
                            };
                            options.PreSelectedArticles = pair.Value.ToList();
                            Process returnDeliveryProcess = null;
                            // Creates a return delivery from the receipt that holds only this
                            // client's articles.
                            ProcessUIController.ConvertProcess(owner, dataCollection, receitProcess, ProcessVariation.ReturnDelivery, out returnDeliveryProcess, options);
                            Thread.Sleep(1000);
                            Process returnReceitProcess = null;
                            // The same options object is reused, so the return receipt preselects
                            // the same article list.
                            ProcessUIController.ConvertProcess(owner, dataCollection, returnDeliveryProcess, ProcessVariation.ReceiptNote, out returnReceitProcess, options);
                            // After the conversion, the return receipt's client is set to the
                            // owning client.
                            returnReceitProcess.Client = pair.Key;
                            returnReceitProcess.HasChanged = true;
                            StoringProcessor.HandleStorable(returnReceitProcess);

                            foreach (ArticleInstance article in pair.Value)
                            {
                                // The returned articles go back to their owner and are marked
                                // available again.
                                article.CurrentClient = pair.Key;
                                article.IsAvailable = true;
                                article.HasChanged = true;
                                StoringProcessor.HandleStorable(article);
                            }
                        }
                    }
                }
            }
        }
    }
}
