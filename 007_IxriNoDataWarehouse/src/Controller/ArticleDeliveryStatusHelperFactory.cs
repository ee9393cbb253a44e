/*
 * Builds ArticleDeliveryStatusHelper objects for positions, summaries and article instances. The
 * simple creators copy a few fields. The position-summary creator runs the full sequence: it
 * copies summary and position data, resolves the process and root hashcodes, totals quantities
 * through ArticleDeliveryStatusHelperController, builds serial selectors, attaches storage-place
 * articles, and finally chooses the target storage place. The storage-place articles are per-place
 * clones of the summary's entries, each holding the serial selectors found at that place, so every
 * selector ends up on at most one clone.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class ArticleDeliveryStatusHelperFactory
    {
        /// <summary>
        /// RootProcessHashcode stays null when the position has no loaded process; summary data
        /// such as Barcode is not set here.
        /// </summary>
        public static ArticleDeliveryStatusHelper CreateArticleDeliveryStatusHelperForPosition(Position position)
        {
            return new ArticleDeliveryStatusHelper
            {
                Position = position,
                ProcessHashcode = position.ProcessHashcode,
                Name = position.Name,
                WantedQuantity = position.ChargedAmount,
                RootProcessHashcode = position.Process?.RootProcessHashcode
            };
        }

        /// <summary>
        /// Same as the plain position helper, with both helper-position flags switched on.
        /// </summary>
        public static ArticleDeliveryStatusHelper CreateArticleDeliveryStatusHelperForHelperPosition(Position position)
        {
            ArticleDeliveryStatusHelper status = CreateArticleDeliveryStatusHelperForPosition(position);
            status.ShowHelperPosition = true;
            status.IsHelperPosition = true;
            return status;
        }

        public static ArticleDeliveryStatusHelper CreateArticleDeliveryStatusHelperForSummary(ArticleSummary summary)
        {
            ArticleDeliveryStatusHelper status = new ArticleDeliveryStatusHelper();
            ArticleDeliveryStatusHelperController.SetADSHDataFromSummary(status, summary);
            return status;
        }

        public static ArticleDeliveryStatusHelper CreateArticleDeliveryStatusHelperForInstance(ArticleInstance instance)
        {
            ArticleDeliveryStatusHelper status = new ArticleDeliveryStatusHelper();
            ArticleDeliveryStatusHelperController.SetADSHDataFromSummary(status, instance.Summary);
            status.Article = instance;
            return status;
        }

        /// <summary>
        /// Order matters: RootPositionHashcode is set before CalculateStatusQuantities, which uses
        /// it to decide grouping, and the storage place is chosen last from the filled helper.
        /// </summary>
        public static ArticleDeliveryStatusHelper CreateArticleDeliveryStatusHelperForPositionSummary(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> filteredHelper, Position targetPosition, ArticleSummary summary, List<WarehouseStoragePlaceArticle> warehouseStoragePlaceArticles = null)
        {
            ArticleDeliveryStatusHelper status = new ArticleDeliveryStatusHelper();
            ArticleDeliveryStatusHelperController.SetADSHDataFromSummary(status, summary);
            ArticleDeliveryStatusHelperController.SetADSHDataFromPosition(status, targetPosition);

            if (targetPosition.Process == null)
            {
                // A missing process is looked up in the data collection by hashcode and stored on
                // the position itself, so later code using this position sees it too.
                targetPosition.Process = dataCollection.Processes[targetPosition.ProcessHashcode];
            }

            // For a receipt note that came from another process, the root is taken from that
            // source process; otherwise it comes from the position's own process, and with no
            // process the field stays unset.
            if (targetPosition.Process != null && targetPosition.Process.ProcessVariation == ProcessVariation.ReceiptNote && targetPosition.SourceProcess != null)
            {
                status.RootProcessHashcode = targetPosition.SourceProcess.RootProcessHashcode;
            }
            else if (targetPosition.Process != null)
            {
                status.RootProcessHashcode = targetPosition.Process.RootProcessHashcode;
            }

            // This is null when the position has no root confirmation position, which turns off
            // grouping in the quantity calculation.
            status.RootPositionHashcode = targetPosition.GetRootConfirmationPosition()?.Hashcode;

            ArticleDeliveryStatusHelperController.CalculateStatusQuantities(status, filteredHelper, null);

            var serialSelectors = ArticleDeliverySelectionHelperController.CreateSerialSelectorsForTargetPosition(dataCollection, targetPosition, summary);

            CreateADSHWSPAs(targetPosition, summary, warehouseStoragePlaceArticles, status, serialSelectors);

            ArticleDeliveryStatusHelperController.SetADSHTargetWarehouseStoragePlace(dataCollection, targetPosition, status);

            return status;
        }

        public static ArticleDeliveryStatusHelper CreateArticleDeliveryStatusHelperForConfigurablePosition(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> filteredHelper, Position position)
        {
            var status = CreateArticleDeliveryStatusHelperForPosition(position);

            ArticleDeliveryStatusHelperController.CalculateStatusQuantities(status, filteredHelper, null);
            return status;
        }

        private static void CreateADSHWSPAs(Position targetPosition, ArticleSummary summary, List<WarehouseStoragePlaceArticle> warehouseStoragePlaceArticles, ArticleDeliveryStatusHelper status, List<SelectionHelper<Serial>> serialSelectors)
        {
            status.WarehouseStoragePlaceArticles = new List<WarehouseStoragePlaceArticle>();

            // A supplied list is copied into a new list as given, without cloning or serial
            // assignment; only when none is passed are clones built from the summary's storage
            // places.
            if (warehouseStoragePlaceArticles == null)
            {
                status.WarehouseStoragePlaceArticles.AddRange(GetWSPAForAllSummaryWarehouseStoragePlaces(targetPosition, summary, serialSelectors));
            }
            else
            {
                status.WarehouseStoragePlaceArticles.AddRange(warehouseStoragePlaceArticles);
            }
        }

        public static List<WarehouseStoragePlaceArticle> GetWSPAForAllSummaryWarehouseStoragePlaces(Position position, ArticleSummary summary, List<SelectionHelper<Serial>> serialSelectors)
        {
            List<WarehouseStoragePlaceArticle> wspaLocalList = new List<WarehouseStoragePlaceArticle>();

            List<WarehouseStoragePlaceArticle> scopedLocalWSPAs =
            summary.WarehouseStoragePlaces.Where(w =>
                {
                    // Keeps entries that are permanent or confirmed, and that either belong to no
                    // process or share the position's root process; if both processes are missing,
                    // the two null roots compare equal and the entry is kept.
                    return (!w.IsTemporary || w.IsConfirmed) &&
                           (String.IsNullOrEmpty(w.ProcessHashcode) || w.Process?.RootProcessHashcode == position.Process?.RootProcessHashcode);
                    })
                    .ToList();

            // On invoices, each serial whose storage place has no entry yet gets a one-unit entry
            // for that place. The new entry joins the list checked for the next serial, so two
            // serials at the same place add only one entry.
            if (position.Process?.ProcessVariation == ProcessVariation.Invoice)
            {
                foreach (var serial in serialSelectors)
                {
                    if (!scopedLocalWSPAs.Any(cwspa => cwspa.WarehouseStoragePlace == serial.Content?.WarehouseStoragePlace))
                    {
                        scopedLocalWSPAs.Add(new WarehouseStoragePlaceArticle()
                        {
                            ArticleSummary = serial.Content.Summary,
                            Amount = 1,
                            WarehouseStoragePlace = serial.Content.WarehouseStoragePlace
                        });
                    }
                }
            }

            List<SelectionHelper<Serial>> usedSerialSelectors = new List<SelectionHelper<Serial>>();

            foreach (WarehouseStoragePlaceArticle wspa in scopedLocalWSPAs)
            {
                // The changes below go to a new object, with OriginalHashcode pointing back at the
                // summary's entry.
                WarehouseStoragePlaceArticle clone = new Models.Storable.WarehouseStoragePlaceArticle();
                wspa.Clone(ref clone);
                clone.OriginalHashcode = wspa.Hashcode;

                // A selector fits when its place hashcode matches and its process matches the
                // clone's (both empty, equal, or the serial has none). It must also not have been
                // taken by an earlier clone, so list order decides which entry gets a selector
                // that fits several.
                clone.SerialSelectors = serialSelectors.Where(s => s.Content.WarehouseStoragePlaceHashcode == clone.WarehouseStoragePlaceHashcode &&
                                                              (String.IsNullOrEmpty(s.Content.Process?.Hashcode) && String.IsNullOrEmpty(clone.ProcessHashcode)
                                                                || s.Content.Process?.Hashcode == clone.ProcessHashcode || s.Content.Process == null) && !usedSerialSelectors.Contains(s)).ToList();

                if (summary.UseSerials)
                {
                    // For serial-tracked articles, the amount becomes the count of attached
                    // selectors; for example, three serials at the place give 3 regardless of the
                    // stored amount.
                    clone.Amount = clone.SerialSelectors.Count;
                }

                wspaLocalList.Add(clone);
                usedSerialSelectors.AddRange(clone.SerialSelectors);
            }

            return wspaLocalList;
        }
    }
}
