/*
 * Turns article instances into service, receipt and transfer records through dialogs. Creating
 * service processes lets a dialog handler pick the instances first. It then groups them by the
 * production type of each instance's source process, reuses or creates one service process per
 * group, and appends a numbered position per instance. The article conditions collected along the
 * way are stored in one batch at the end. Receiving a single article converts the process holding
 * it into a receipt note, and transferring hands stock-bearing instances to a transfer dialog. The
 * class keeps no state of its own; everything passes through parameters and the shared data
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Handler;
using IxriNo.DataWarehouse.Controller.Filter;

namespace IxriNo.Visuals.Controller
{
    public class ArticleUIController
    {
        /// <summary>
        /// Returns the first service process filled in this run, or null when the handler was not
        /// saved. With forceAllArticleInstances the dialog is skipped: every instance is selected
        /// and saved directly, and only a successful save marks the handler as saved.
        /// </summary>
        public static Process CreateArticleServiceProcess(Window owner, DataCollection dataCollection, List<ArticleInstance> articles, bool openProcessAfterConversion = false, string processProjectHashcode = null, Dictionary<ArticleInstance, ArticleCondition> preCreatedArticleConditions = null, bool forceAllArticleInstances = false)
        {
            ProcessArticleReceiptReturnDefectArticleHandler handler = new ProcessArticleReceiptReturnDefectArticleHandler(dataCollection, articles, preCreatedArticleConditions);
            handler.Owner = owner;
            if (forceAllArticleInstances)
            {
                handler.SelectAllArticleInstances();
                if (handler.Save())
                {
                    handler.Saved = true;
                }
            }
            else
            {
                handler.ShowDialog();
            }

            if (handler.Saved)
            {
                List<ArticleCondition> articleConditions = new List<ArticleCondition>();

                Process lastConvertedProcess = null;
                // Example: instances A and B whose source processes share type X, plus C with no
                // source process, give [X] here and [X, null] after the next step, so two groups
                // are processed.
                List<ProductionType> productionTypes = handler.SelectedArticleInstances.Where(i => i.ServiceSourceProcess != null).Select(i => i.ServiceSourceProcess.EventProductionType).Distinct().ToList();
                // With no production type at all, or with items lacking a source process, a single
                // null entry keeps one pass of the loop, so items without a type still get one
                // process.
                if ((productionTypes.Count == 0 || handler.SelectedArticleInstances.Any(i => i.ServiceSourceProcess == null)) && !productionTypes.Contains(null)) productionTypes.Add(null);
                foreach (ProductionType productionType in productionTypes)
                {
                    List<ArticleInstance> convertArticleInstances = null;
                    // The null group takes both instances without a source process and those whose
                    // source process has no production type, so no selected instance falls outside
                    // every group.
                    if (productionType == null) convertArticleInstances = handler.SelectedArticleInstances.Where(i => i.ServiceSourceProcess == null || i.ServiceSourceProcess.EventProductionType == null).ToList();
                    else convertArticleInstances = handler.SelectedArticleInstances.Where(i => i.ServiceSourceProcess != null && i.ServiceSourceProcess.EventProductionType == productionType).ToList();

                    Process convertedProcess = null;
                    int filteredCount;
                    // Runs the process filter limited to the service-process type on each pass,
                    // ahead of the lookup in dataCollection.Processes below.
                    ProcessSqlFilter.Filter(dataCollection, null, true, true, false, false, null, null, ProcessType.ServiceProcess.SingleObjectToList(), null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out filteredCount, null);
                    if (!string.IsNullOrEmpty(processProjectHashcode) && productionType != null)
                    {
                        // Reuse needs both a project hashcode and a production type. The match
                        // must be a service process of that project and type, neither deleted nor
                        // archived, whose event name starts with the translated auto-service
                        // prefix. Its positions are loaded so that new ones are numbered after the
                        // existing ones.
                        convertedProcess = dataCollection.Processes.FirstOrDefault(p => p.ProcessType == ProcessType.ServiceProcess && !p.IsDeleted && !p.IsArchived && p.ProcessProjectHashcode == processProjectHashcode && p.EventProductionType == productionType && p.EventName.StartsWith(dataCollection.GetTranslation("ServiceEventNameArticlesBrokenAuto")));
                        if (convertedProcess != null) Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, convertedProcess.ToList(), false, false, false);
                    }

                    if (convertedProcess == null)
                    {
                        // When nothing is reused, a new process is created for the configured
                        // default client and the current user, numbered from the generic number
                        // assignment for service-process confirmations.
                        convertedProcess = ProcessController.CreateServiceProcess(dataCollection, dataCollection.Clients[dataCollection.Configuration.DefaultClientHashcode], dataCollection.CurrentUser, GenericNumberAssignment.GetGenericNumber(dataCollection.GenericNumberAssignments, dataCollection.CurrentClient, ProcessType.ServiceProcess, ProcessVariation.Confirmation), processProjectHashcode);
                        if (productionType != null)
                        {
                            convertedProcess.EventProductionType = productionType;
                            convertedProcess.EventName = convertedProcess.EventName + " - " + productionType.Name;
                            // Within a typed group every instance has a source process, so the
                            // first one supplies the shipping, return shipping, payment, terms and
                            // cost centres copied onto the new process.
                            Process sourceProcess = convertArticleInstances.FirstOrDefault(i => i.ServiceSourceProcess != null)?.ServiceSourceProcess;
                            if (sourceProcess != null)
                            {
                                convertedProcess.SetShipping(sourceProcess.Shipping);
                                convertedProcess.SetShippingReturn(sourceProcess.ShippingReturn);
                                convertedProcess.SetPayment(sourceProcess.Payment);
                                convertedProcess.SetTerms(sourceProcess.Terms);
                                convertedProcess.CostCenter = sourceProcess.CostCenter;
                                convertedProcess.CounterCostCenter = sourceProcess.CounterCostCenter;
                            }
                        }
                    }
                    int pos = 0;
                    // For an empty process pos starts at 0, so the first instance gets 1. If that
                    // instance carries a headline text, the headline takes 1 and the article takes
                    // 2.
                    if (convertedProcess.Positions.Count > 0) pos = convertedProcess.Positions.Max(p => p.Pos) + 1;
                    foreach (ArticleInstance instance in convertArticleInstances)
                    {
                        pos++;
                        Position position = ProcessController.CreateServicePositionForArticle(dataCollection, convertedProcess, instance.Summary, 1, null);
                        if (!string.IsNullOrEmpty(instance.TempHeadlineText))
                        {
                            // The headline text becomes its own text position placed just before
                            // the article position. The instance's temporary text is cleared
                            // afterwards, so it is emitted only once.
                            Position headlinePosition = PositionController.CreateAddPositionText(dataCollection, instance.TempHeadlineText, dataCollection.IxriNoSettings.HeadlineTextSetting, false);
                            headlinePosition.Pos = pos;
                            headlinePosition.ProcessHashcode = convertedProcess.Hashcode;
                            position.IsCharged = true;
                            convertedProcess.Positions.Add(headlinePosition);
                            pos++;
                            instance.TempHeadlineText = null;
                        }
                        position.Pos = pos;
                        position.ProcessHashcode = convertedProcess.Hashcode;
                        convertedProcess.Positions.Add(position);
                        PositionArticle positionArticle = ProcessController.CreateServicePositionArticle(instance, convertedProcess.Date);
                        position.Articles.Add(positionArticle);

                        // The returned condition is only collected here; a null result adds
                        // nothing, and storing happens once after all groups.
                        ArticleCondition articleCondition = ProcessUIController.SetArticleCondition(owner, dataCollection, convertedProcess, positionArticle, handler.PreCreatedArticleConditions);
                        if (articleCondition != null)
                            articleConditions.Add(articleCondition);
                    }
                    StoringProcessor.HandleStorable(convertedProcess);
                    dataCollection.Processes.Add(convertedProcess);
                    // Set only on the first pass, so this ends up holding the first process of the
                    // loop, which is the one returned and opened.
                    if (lastConvertedProcess == null) lastConvertedProcess = convertedProcess;
                }
                if (articleConditions.Any())
                {
                    // Conditions from every group enter the collection without duplicates and are
                    // stored in a single call.
                    dataCollection.ArticleConditions.AddUniqueRange(articleConditions);
                    StoringProcessor.HandleStorable(articleConditions);
                }
                // Every selected instance loses its link to the source process once its positions
                // exist.
                handler.SelectedArticleInstances.ForEach(i => i.ServiceSourceProcess = null);
                // Only the returned process is opened, even when several groups produced
                // processes.
                if (openProcessAfterConversion) Di.Get<IProcessHandlerManager>().OpenProcess(owner, dataCollection, lastConvertedProcess);
                return lastConvertedProcess;
            }
            return null;
        }

        /// <summary>
        /// Receives one article by converting the process it is out on into a receipt note. Returns
        /// false when the user lacks the FREE_ARTICLE_RECEIVAL right, declines, the article is
        /// already available, no status helper comes back, or the source process is missing or of
        /// another variation.
        /// </summary>
        public static bool FreeArticleReceival(Window owner, DataCollection dataCollection, ArticleInstance article, bool markAsDefect = false, bool forceReceival = false, bool openReceivalHandler = false)
        {
            bool conversionSucceded = false;
            if (UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "FREE_ARTICLE_RECEIVAL"))
            {
                // forceReceival skips the yes/no question entirely.
                if (forceReceival || PopupControls.YesNoDialogue(owner, dataCollection.Configuration, string.Format(dataCollection.GetTranslation("QuestionReceiveArticle"), article.NameAndSerialNumber), dataCollection.GetTranslation("QuestionReceiveArticleHeadline")) == MessageBoxResult.Yes)
                {
                    ArticleDeliveryStatusHelper articleDeliveryStatusHelper;
                    if (!ArticleDeliveryController.ArticleIsAvailable(dataCollection, article, out articleDeliveryStatusHelper) && articleDeliveryStatusHelper != null)
                    {
                        Process sourceProcess = dataCollection.Processes[articleDeliveryStatusHelper.ProcessHashcode];
                        // Only delivery notes, ReLi and confirmation processes are converted; any
                        // other variation leaves the result false.
                        if (sourceProcess != null && sourceProcess.ProcessVariation.In(ProcessVariation.DeliveryNote, ProcessVariation.ReLi, ProcessVariation.Confirmation))
                        {
                            // The conversion runs silently with this article preselected, and
                            // preselected as defect too when markAsDefect is set. The receipt
                            // handler opens only when openReceivalHandler is true.
                            ConvertProcessOptions options = new ConvertProcessOptions();
                            options.SilentConversion = true;
                            options.OpenAfterConversion = openReceivalHandler;
                            options.IgnoreOpenProcessHandler = true;
                            options.PreSelectedArticles.Add(article);
                            if (markAsDefect) options.PreSelectedDefectArticles.Add(article);
                            Process convertedProcess;
                            conversionSucceded = ProcessUIController.ConvertProcess(owner, dataCollection, sourceProcess, ProcessVariation.ReceiptNote, out convertedProcess, options);
                        }
                    }
                }
            }
            return conversionSucceded;
        }

        /// <summary>
        /// An instance counts on its own, and a summary contributes all of its instances. Either is
        /// dropped when its article type is Stockless or Crew. Returns true only when the transfer
        /// dialog is saved.
        /// </summary>
        public static bool TransferArticles(Window owner, List<StorableBase> articles)
        {
            bool transferSucceded = false;
            List<ArticleInstance> transferInstances = new List<ArticleInstance>();
            foreach (var item in articles)
            {
                if (item is ArticleInstance instance && !instance.Summary.ArticleType.In(ArticleType.Stockless, ArticleType.Crew)) transferInstances.Add(instance);
                if (item is ArticleSummary summary && !summary.ArticleType.In(ArticleType.Stockless, ArticleType.Crew)) transferInstances.AddRange(summary.ArticleInstances);
            }
            // The dialog opens even when no instance qualifies, using the current data collection
            // and direct transfer.
            ArticleTransferHandler handler = new ArticleTransferHandler(DataCollection.CurrentInstance, transferInstances, ArticleTransferHandler.TransferType.Direct);
            handler.Owner = owner;
            handler.ShowDialog();
            if (handler.Saved)
            {
                transferSucceded = true;
            }
            return transferSucceded;
        }
    }
}
