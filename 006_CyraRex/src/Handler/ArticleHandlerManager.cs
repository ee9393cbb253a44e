/*
 * Decides which dialog opens for an article and shows it modally. The choice rests on the article
 * type string and, for some types, on whether the article is a mass article. OpenArticle accepts
 * either an ArticleSummary or an ArticleInstance. It prepares the summary (load event, cleared
 * count filters, and for summaries freshly fetched supplies), gets a window from one of the two
 * factory methods and shows it over the owner. It then reports whether that window set Saved. Both
 * factories return null when no type branch matches.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals;
using IxriNo.Visuals.Models;
using CyraRex.Models;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Handler
{
    /// <summary>
    /// Reached through SingletonBase. It keeps no state of its own, so each call works only with
    /// the data collection and items passed in.
    /// </summary>
    public class ArticleHandlerManager : SingletonBase<ArticleHandlerManager>, IArticleHandlerManager
    {
        /// <summary>
        /// Walks an if/else chain on the summary's ArticleType.Value and creates one Window
        /// subclass, then casts it to IStorableHandlerUserControl.
        /// </summary>
        public IxriNo.Visuals.Models.IStorableHandlerUserControl GetArticleSummaryHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            Window w = null;

            // Example: type "RENTAL" with ManagementType MassArticle gives
            // ArticleRentalFullMultiHandler, and any other management type gives
            // ArticleSummaryHandler. SELLING and FACILITIES split the same way.
            if (summary.ArticleType.Value == "RENTAL")
            {
                if (summary.ManagementType == ArticleManagementType.MassArticle)
                {
                    w = new ArticleRentalFullMultiHandler(dataCollection, summary);
                }
                else
                {
                    w = new ArticleSummaryHandler(dataCollection, summary);
                }
            }
            else if (summary.ArticleType.Value == "CREW")
            {
                w = new ArticleCrewSummaryHandler(dataCollection, summary);
            }
            else if (summary.ArticleType.Value == "TRANSPORT")
            {
                w = new ArticleTransportSummaryHandler(dataCollection, summary);
            }
            else if (summary.ArticleType.Value == "SELLING")
            {
                if (summary.ManagementType == ArticleManagementType.MassArticle)
                {
                    w = new ArticleSellingFullMultiHandler(dataCollection, summary);
                }
                else
                {
                    w = new ArticleSummaryHandler(dataCollection, summary);
                }
            }
            else if (summary.ArticleType.Value == "CONSUMABLE")
            {
                // CONSUMABLE does not test the management type; it always gets the selling mass
                // handler.
                w = new ArticleSellingFullMultiHandler(dataCollection, summary);
            }
            else if (summary.ArticleType.Value == "STOCKLESS")
            {
                w = new ArticleStocklessSummaryHandler(dataCollection, summary);
            }
            else if (summary.ArticleType.Value == "SERVICE")
            {
                // A service handler is built for a single instance: the first one, or null when
                // ArticleInstances is null or empty.
                w = new ArticleServiceInstanceHandler(dataCollection, summary.ArticleInstances?.FirstOrDefault());
            }
            else if (summary.ArticleType.Value == "FACILITIES")
            {
                if (summary.ManagementType == ArticleManagementType.MassArticle)
                {
                    w = new ArticleFacilityFullMultiHandler(dataCollection, summary);
                }
                else
                {
                    w = new ArticleFacilitySummaryHandler(dataCollection, summary);
                }
            }

            // The result is null if the type string matched none of the branches, or if the
            // created window does not implement the interface.
            return w as IStorableHandlerUserControl;
        }

        /// <summary>
        /// Builds the dialog for one instance, overwriting the handler argument when a branch
        /// matches. RENTAL and SELLING are tested on the instance's own summary. Crew and Transport
        /// compare that summary's ArticleType with the ArticleType values. Stockless, Service and
        /// Facilities test the summary argument.
        /// </summary>
        public IxriNo.Visuals.Models.IStorableHandlerUserControl GetArticleInstanceHandler(DataCollection dataCollection, ArticleSummary summary, ArticleInstance article, IxriNo.Visuals.Models.IStorableHandlerUserControl handler)
        {
            if (article.Summary.ArticleType.Value == "RENTAL")
            {
                if (summary.ManagementType == ArticleManagementType.MassArticle)
                {
                    handler = new ArticleRentalFullMultiHandler(dataCollection, summary);
                }
                else
                {
                    handler = new ArticleInstanceHandler(dataCollection, article, false);
                }
            }

            // This starts a separate if/else chain, so it is evaluated after the RENTAL check
            // whatever that check did.
            if (article.Summary.ArticleType.Value == "SELLING")
            {
                if (summary.ManagementType == ArticleManagementType.MassArticle)
                {
                    handler = new ArticleSellingFullMultiHandler(dataCollection, summary);
                }
                else
                {
                    handler = new ArticleSellingInstanceHandler(dataCollection, article, false);
                }
            }
            else if (article.Summary.ArticleType == ArticleType.Crew)
            {
                handler = new ArticleCrewInstanceHandler(dataCollection, article, false);
            }
            else if (article.Summary.ArticleType == ArticleType.Transport)
            {
                handler = new ArticleTransportInstanceHandler(dataCollection, article, false);
            }
            else if (summary.ArticleType == ArticleType.Stockless)
            {
                handler = new ArticleStocklessSummaryHandler(dataCollection, summary);
            }
            else if (summary.ArticleType == ArticleType.Service)
            {
                handler = new ArticleServiceInstanceHandler(dataCollection, article);
            }
            else if (summary.ArticleType == ArticleType.Facilities)
            {
                handler = new ArticleFacilityInstanceHandler(dataCollection, article, false);
            }

            // When nothing matched, the caller's handler comes back unchanged; OpenArticle passes
            // null here.
            return handler;
        }

        /// <summary>
        /// Opens the fitting dialog modally and returns its Saved flag. The result is false when
        /// the item is neither a summary nor an instance, or when an instance has no summary.
        /// </summary>
        public bool OpenArticle(Window owner, DataCollection dataCollection, StorableBase selectedItem)
        {
            bool saved = false;

            // Property-change tracking stays on while the dialog is open and is switched off again
            // before returning.
            selectedItem.TrackPropertyChanged = true;
            SynchronizingLogDataAccessObject logDao = new SynchronizingLogDataAccessObject(dataCollection);

            if (selectedItem != null && selectedItem is ArticleSummary)
            {
                var summary = selectedItem as ArticleSummary;

                // The load event is raised before any fields are changed, so the dialog receives
                // an object already in its loaded state.
                summary.OnObjectLoaded(new IxriNo.Core.Storing.StorableEventArgs());

                // Both warehouse count filters are reset so the dialog starts without a warehouse
                // or storage-place restriction.
                summary.CountFilterWarehouse = null;
                summary.CountFilterWarehouseStoragePlace = null;
                // Supplies are looked up again by the summary's hashcode. SetDirty is then called
                // with false for that property, so the reload is not marked as an edit.
                summary.Supplies = dataCollection.GetSuppliesByArticleSummaryHashcode(summary.Hashcode);
                summary.SetDirty("Supplies", false);

                // Summaries with more than one instance read Saved and InfoMessage through
                // INotificationWindow rather than through the returned interface.
                if (summary.ArticleInstances.Count > 1)
                {
                    Window handler = (Window)GetArticleSummaryHandler(dataCollection, summary);
                    handler.Owner = owner;
                    handler.ShowDialog();
                    saved = ((INotificationWindow)handler).Saved;
                    // A non-empty InfoMessage is a translation key. It is translated and shown in
                    // an information popup after the dialog closes.
                    if (!string.IsNullOrEmpty(((INotificationWindow)handler).InfoMessage))
                    {
                        IxriNo.Visuals.Controller.PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation(((INotificationWindow)handler).InfoMessage), dataCollection.Configuration.TranslationCollection.GetTranslation("CaptionInfo"));
                    }
                }
                else if (summary != null && summary.ArticleInstances != null && summary.ArticleInstances.Count > 1 && summary.ManagementType != ArticleManagementType.MassArticle)
                {
                    return OpenArticle(owner, dataCollection, summary);
                }
                else
                {
                    // Summaries with zero or one instance open the same summary handler, but only
                    // Saved is read.
                    IStorableHandlerUserControl handler = GetArticleSummaryHandler(dataCollection, summary);
                    (handler as Window).Owner = owner;
                    (handler as Window).ShowDialog();
                    saved = handler.Saved;
                }
            }
            else if (selectedItem != null && selectedItem is ArticleInstance)
            {
                var instance = selectedItem as ArticleInstance;
                instance.OnObjectLoaded(new IxriNo.Core.Storing.StorableEventArgs());
                // Instances carry their summary, and the count filters are cleared on it exactly
                // as for a directly opened summary.
                var summary = instance.Summary;
                if (summary != null)
                {
                    summary.CountFilterWarehouse = null;
                    summary.CountFilterWarehouseStoragePlace = null;
                    IStorableHandlerUserControl handler = null;
                    // Starting from null means an instance whose type matches no branch leaves
                    // handler null.
                    handler = GetArticleInstanceHandler(dataCollection, summary, instance, handler);
                    (handler as Window).Owner = owner;
                    (handler as Window).ShowDialog();
                    saved = handler.Saved;
                }
            }

            // Tracking is reset even when no dialog was shown.
            selectedItem.TrackPropertyChanged = false;
            return saved;
        }
    }
}
