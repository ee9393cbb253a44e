/*
 * Prepares the records written when articles are received into warehouse storage places.
 * PrepareReceivalStatusHelper walks the delivery status helpers and sends each one to an
 * instance-article, mass-article or configurable-position routine, or removes a hidden helper
 * position. These routines add their output to the lists the caller passes in (storablesToStore,
 * serialsToAdd, assignHelper) and save nothing themselves.
 * PrepareReceivalWarehouseStoragePlacesForSellingStatus seeds a helper with one storage-place
 * entry before selection. Other methods check delivered against wanted quantities on the root
 * process, rebuild a delivery tree to compute one position's received amount, and strip
 * received-article positions from a process.
 */
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class ArticleReceiptController
    {
        /// <summary>
        /// Resets the helper's storage-place list to exactly one entry holding the wanted quantity,
        /// summary and article, and does nothing if either argument is null. When loadSerials is
        /// false, the entry gets an empty serial list, so the loop below does not run.
        /// </summary>
        public static void PrepareReceivalWarehouseStoragePlacesForSellingStatus(DataCollection _dataCollection, ArticleDeliveryStatusHelper articleDeliveryStatusHelper, bool loadSerials)
        {
            if (_dataCollection != null && articleDeliveryStatusHelper != null)
            {
                if (articleDeliveryStatusHelper.WarehouseStoragePlaceArticles != null)
                {
                    articleDeliveryStatusHelper.WarehouseStoragePlaceArticles.Clear();
                }
                else
                {
                    articleDeliveryStatusHelper.WarehouseStoragePlaceArticles = new List<WarehouseStoragePlaceArticle>();
                }

                var newWarehouseStoragePlaceArticle = new WarehouseStoragePlaceArticle
                {
                    Amount = articleDeliveryStatusHelper.WantedQuantity,
                    ArticleSummary = articleDeliveryStatusHelper.Summary,
                    ArticleInstance = articleDeliveryStatusHelper.Article,
                    SerialSelectors = loadSerials ? SelectionHelper<Serial>.CreateSelectableObjectList(articleDeliveryStatusHelper.Position.Serials, null) : new List<SelectionHelper<Serial>>()
                };

                // Every serial starts preselected. It stays selectable only if its serial is
                // delivered; a selector with null content defaults to selectable.
                foreach (var serialSelector in newWarehouseStoragePlaceArticle.SerialSelectors)
                {
                    serialSelector.IsPreselected = true;
                    serialSelector.IsSelectable = serialSelector.Content?.IsDelivered ?? true;
                }

                articleDeliveryStatusHelper.WarehouseStoragePlaceArticles.Add(newWarehouseStoragePlaceArticle);
            }
        }

        /// <summary>
        /// Builds a fresh helper from the position and hash codes and books the selected quantity
        /// as a negative delivery with nothing billed; for example, SelectedQuantity 3 gives
        /// DeliveredQuantity -3. dataCollection is not read.
        /// </summary>
        public static ArticleDeliveryStatusHelper PrepareReceivalHelperForConfigurablePosition(DataCollection dataCollection, ArticleDeliveryStatusHelper status)
        {
            return new ArticleDeliveryStatusHelper
            {
                Position = status.Position,
                ProcessHashcode = status.ProcessHashcode,
                RootProcessHashcode = status.RootProcessHashcode,
                RootPositionHashcode = status.RootPositionHashcode,
                SourcePositionHashcode = status.SourcePositionHashcode,
                DeliveredQuantity = -status.SelectedQuantity,
                BilledQuantity = 0
            };
        }

        /// <summary>
        /// For each storage-place entry, clones the status into a per-place helper and moves the
        /// selected serials to that place. When something was selected, it also queues the helper
        /// and an assign entry for the source process. Every result goes into the caller's lists.
        /// </summary>
        public static void PrepareReceivalHelperForMassArticlePosition(DataCollection dataCollection, Process sourceProcess, Process targetProcess, List<IStorableBase> storablesToStore,
            List<Serial> serialsToAdd, List<ArticleQuantityAssignHelper> assignHelper, ArticleDeliveryStatusHelper status, TransportPackage transportPackage)
        {
            foreach (var warehouseStoragePlaceArticle in status.WarehouseStoragePlaceArticles)
            {
                var warehouseStoragePlaceDeliveryHelper = new ArticleDeliveryStatusHelper();
                status.Clone(ref warehouseStoragePlaceDeliveryHelper);
                warehouseStoragePlaceDeliveryHelper.BilledQuantity = 0;
                // These flags are set on the shared status, not on the clone, and are written
                // again on every pass of the loop.
                status.IsLoaded = true;
                status.IsStored = false;

                var loadedSerials = (from selector in warehouseStoragePlaceArticle.SerialSelectors
                                     where selector.IsSelected
                                     select selector.Content).ToList();

                foreach (var serial in loadedSerials)
                {
                    // A serial not yet stored is detached from its old summary's list, attached to
                    // the helper's summary, linked to the process found by the position's
                    // LinkedProcessHashcode, and reported in serialsToAdd. Already stored serials
                    // skip this step but still get the new place below.
                    if (!serial.IsStored && warehouseStoragePlaceDeliveryHelper.Article != null)
                    {
                        serial.Summary?.Serials.Remove(serial);

                        serial.Summary = warehouseStoragePlaceDeliveryHelper.Summary;
                        serial.Summary.Serials.AddUnique(serial);

                        serial.Process = dataCollection.Processes[warehouseStoragePlaceDeliveryHelper.Position.LinkedProcessHashcode];

                        serialsToAdd.Add(serial);
                    }

                    serial.WarehouseStoragePlace = warehouseStoragePlaceArticle.WarehouseStoragePlace;
                    serial.WarehouseStoragePlaceHashcode = warehouseStoragePlaceArticle.WarehouseStoragePlaceHashcode;

                    serial.HasChanged = true;

                    // Each serial is queued together with a history entry that ties it to the
                    // target process.
                    storablesToStore.Add(serial);
                    storablesToStore.Add(HistoryHandlerController.PrepareHistoryAdded(
                        dataCollection, HistoryParticipatorType.Serial, serial, HistoryParticipatorType.Process, targetProcess));
                }

                warehouseStoragePlaceDeliveryHelper.WarehouseStoragePlaceHashcode = warehouseStoragePlaceArticle.WarehouseStoragePlaceHashcode;
                // Containers book the whole status selection on each place; other variations book
                // only that place's own selection. For example, a place selection of 2 out of a
                // status total of 5 gives -2 for a normal article and -5 for a container.
                warehouseStoragePlaceDeliveryHelper.DeliveredQuantity = status.Summary.ArticleVariation != ArticleVariation.Container ? -warehouseStoragePlaceArticle.SelectedQuantity : -status.SelectedQuantity;

                // Only a negative quantity, that is a positive selection, leads to a stored helper
                // and an assign entry; a selection of zero records nothing for this place.
                if (warehouseStoragePlaceDeliveryHelper.DeliveredQuantity < 0)
                {
                    storablesToStore.Add(warehouseStoragePlaceDeliveryHelper);

                    var sourceProcessHash = string.Empty;
                    // The source position is looked up by the helper's SourcePositionHashcode and
                    // may be null, which the checks below allow for.
                    var sourcePostion = sourceProcess.Positions[warehouseStoragePlaceDeliveryHelper.Position.SourcePositionHashcode];

                    // A transport package's source process comes before the source position's
                    // linked process; if neither exists, the hash stays empty.
                    if (transportPackage != null)
                    {
                        sourceProcessHash = transportPackage.SourceProcess.Hashcode;
                    }
                    else if (sourcePostion != null)
                    {
                        sourceProcessHash = sourcePostion.LinkedProcessHashcode;
                    }

                    // RentalConfirmationHashcode is set only for rental source processes and Order
                    // only for order-variation source processes; otherwise both are null.
                    assignHelper.Add(new ArticleQuantityAssignHelper
                    {
                        Summary = status.Summary,
                        Article = status.Article,
                        WarehouseStoragePlace = warehouseStoragePlaceArticle.WarehouseStoragePlace,
                        ProcessHashcode = sourceProcessHash,
                        RentalConfirmationHashcode = sourceProcess.ProcessType == ProcessType.RentalProcess ? sourceProcess.RootProcessHashcode : null,
                        Order = sourceProcess.ProcessVariation == ProcessVariation.Order ? sourceProcess : null,
                        SupplyHashcode = sourcePostion?.SupplyHashcode,
                        Quantity = warehouseStoragePlaceArticle.SelectedQuantity
                    });
                }
            }
        }

        /// <summary>
        /// Rebuilds the position's article list from the selected storage-place entries, each
        /// booked as a delivery of -1, and changes nothing if any required object or list is null.
        /// </summary>
        public static void PrepareReceivalHelperForInstancePosition(DataCollection dataCollection,
            List<IStorableBase> storablesToStore, ArticleDeliveryStatusHelper status)
        {
            if (dataCollection != null && status != null && storablesToStore != null &&
                status.Position != null && status.Position.Articles != null &&
                status.WarehouseStoragePlaceArticles != null)
            {
                // The list is cleared first, so the position ends up holding only the articles of
                // the selected entries, or none if nothing is selected.
                status.Position.Articles.Clear();
                foreach (var warehouseStoragePlaceArticle in status.WarehouseStoragePlaceArticles)
                {
                    if (warehouseStoragePlaceArticle != null
                        && warehouseStoragePlaceArticle.IsSelected
                        && warehouseStoragePlaceArticle.ArticleSummary != null)
                    {
                        var warehouseStoragePlaceDeliveryHelper = new ArticleDeliveryStatusHelper
                        {
                            Position = status.Position,
                            ProcessHashcode = status.ProcessHashcode,
                            RootProcessHashcode = status.RootProcessHashcode,
                            RootPositionHashcode = status.RootPositionHashcode,
                            SourcePositionHashcode = status.SourcePositionHashcode,
                            WarehouseStoragePlace = warehouseStoragePlaceArticle.WarehouseStoragePlace,
                            WarehouseStoragePlaceHashcode = warehouseStoragePlaceArticle.WarehouseStoragePlace?.Hashcode,
                            Article = warehouseStoragePlaceArticle.ArticleInstance,
                            Summary = warehouseStoragePlaceArticle.ArticleSummary,
                            DeliveredQuantity = -1
                        };

                        // The article instance is changed in place: it takes the entry's broken
                        // flag, place, current timestamp and temporary serial number, and is
                        // marked available, confirmed and changed.
                        warehouseStoragePlaceDeliveryHelper.Article.IsBroken = warehouseStoragePlaceArticle.IsBroken;
                        warehouseStoragePlaceDeliveryHelper.Article.WarehouseStoragePlace = warehouseStoragePlaceArticle.WarehouseStoragePlace;
                        warehouseStoragePlaceDeliveryHelper.Article.WarehouseStoragePlaceChanged = System.DateTime.Now;
                        warehouseStoragePlaceDeliveryHelper.Article.SerialNumber = warehouseStoragePlaceArticle.TempSerialNumber;
                        warehouseStoragePlaceDeliveryHelper.Article.IsAvailable = true;
                        warehouseStoragePlaceDeliveryHelper.Article.IsConfirmed = true;
                        warehouseStoragePlaceDeliveryHelper.Article.HasChanged = true;

                        // The article is linked to the position and queued together with its
                        // delivery helper.
                        status.Position.Articles.Add(new PositionArticle(warehouseStoragePlaceDeliveryHelper.Article));
                        storablesToStore.Add(warehouseStoragePlaceDeliveryHelper.Article);
                        storablesToStore.Add(warehouseStoragePlaceDeliveryHelper);
                    }
                }
            }
        }

        /// <summary>
        /// Entries with both a storage-place list and a summary are routed by InstanceEnabled.
        /// Otherwise, hidden helper positions are removed from the target process and configurable
        /// positions get a negative-delivery helper. Any other entry is left untouched.
        /// </summary>
        public static void PrepareReceivalStatusHelper(DataCollection dataCollection, Process sourceProcess, Process targetProcess,
            List<ArticleDeliveryStatusHelper> articleStatusList, List<IStorableBase> storablesToStore, List<Serial> serialsToAdd, List<ArticleQuantityAssignHelper> assignHelper, TransportPackage transportPackage)
        {
            foreach (var status in articleStatusList)
            {
                if (status.WarehouseStoragePlaceArticles != null && status.Summary != null)
                {
                    if (status.InstanceEnabled)
                    {
                        PrepareReceivalHelperForInstancePosition(dataCollection, storablesToStore, status);
                    }
                    else
                    {
                        PrepareReceivalHelperForMassArticlePosition(dataCollection, sourceProcess, targetProcess, storablesToStore, serialsToAdd, assignHelper, status, transportPackage);
                    }
                }
                else if (status.IsHelperPosition && !status.ShowHelperPosition)
                {
                    ArticleDeliveryPositionController.RemovePosition(targetProcess, status.Position);
                }
                else if (status.Position.IsConfigurable)
                {
                    storablesToStore.Add(PrepareReceivalHelperForConfigurablePosition(dataCollection, status));
                }
            }
        }

        /// <summary>
        /// The selling-articles test is currently the only check that decides the result.
        /// </summary>
        public static bool ReceiptNoteIsPlausible(DataCollection dataCollection, Process receiptNote)
        {
            var localpossible = true;
            if (!ReceiptNoteIsPlausibleTestSellingArticles(dataCollection, receiptNote))
                localpossible = false;

            return localpossible;
        }

        /// <summary>
        /// Returns true when the receipt note's root process cannot be found. Otherwise it returns
        /// false as soon as any position that is not a received-article position has
        /// DeliveredQuantityInverted above WantedQuantity, for example 12 against 10.
        /// </summary>
        public static bool ReceiptNoteIsPlausibleTestSellingArticles(DataCollection dataCollection, Process receiptNote)
        {
            var localpossible = true;
            var orderProcess = dataCollection.GetProcess(receiptNote.RootProcessHashcode);
            if (orderProcess != null)
            { 
                var localsettlement = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(
                    dataCollection, orderProcess, false, false, false, false);

                // more articlequantity to be received than ordered, show the warning
                if (localsettlement.Any(adsh =>
                    adsh.Position != null && adsh.Position.PositionType != PositionType.ReceivedArticle &&
                    adsh.DeliveredQuantityInverted > adsh.WantedQuantity))
                    localpossible = false;
            }
            return localpossible;
        }

        /// <summary>
        /// Returns 0 when the position has no process or no article summary. Otherwise it collects
        /// the positions of the processes that ProcessSqlFilter returns for the root hash code,
        /// builds delivery trees over them, and reads the result from the matching helper.
        /// </summary>
        public static decimal GetReceivedAmountForPosition(DataCollection dataCollection, Position position)
        {
            decimal received;
            received = 0;
            if (position.Process != null)
            {
                var positions = new List<Position>();
                var articleStatus =
                    ArticleDeliveryStatusHelper.LoadHelperForRootProcess(dataCollection.Configuration,
                        dataCollection.Client, position.Process.RootProcessHashcode, false);
                if (!string.IsNullOrEmpty(position.Process.RootProcessHashcode))
                {
                    int totalCount;
                    foreach (var articlerequisition in ProcessSqlFilter.Filter(
                        DataCollection.CurrentInstance, null, false, false, false, false,
                        null, null, null, null, null, null, null,
                        null, null, null, null, null, null, null, null, null,
                        0, null, null, null, null,
                        new List<string>() {position.Process.RootProcessHashcode},
                        null, null, null, out totalCount, null))
                    {
                        // The position's own process is not reloaded; the other processes are
                        // loaded through the cache before their positions are collected.
                        if (position.Process.Hashcode != articlerequisition.Hashcode)
                        {
                            articlerequisition.LoadWithCache();
                        }
                        positions.AddRange(articlerequisition.Positions);
                    }
                }

                // ToDictionary throws if two collected positions share a Hashcode.
                var dictionary = positions.ToDictionary(p => p.Hashcode);

                var trees = PositionDeliveryStatusTree.BuildDeliveryStatusTreesForHelpers(articleStatus, dataCollection, dictionary);
                // SingleOrDefault throws if more than one tree matches the position's hash code,
                // and passes a default entry when none match.
                var artstat = ArticleDeliveryTreeController.GetConnectedHelperForRootPosition(dataCollection, position, articleStatus, trees.SingleOrDefault(t => t.Value.Hashcode == position.Hashcode));

                if (position.ArticleSummary != null)
                {
                    var ss = ArticleDeliveryStatusHelperFactory.CreateArticleDeliveryStatusHelperForPositionSummary(dataCollection, artstat, position, position.ArticleSummary, null);
                    // The delta is negated, so a RetrievedQuantityDelta of -4 gives a received
                    // amount of 4.
                    received = -ss.RetrievedQuantityDelta;
                }
            }

            return received;
        }

        /// <summary>
        /// Matches are collected first and removed in a second pass, instead of being removed
        /// during the foreach over Positions.
        /// </summary>
        public static void RemoveUnnecessaryPositions(Process targetProcess)
        {
            var invalidPositions = new List<Position>();
            foreach (var position in targetProcess.Positions)
                if (position.PositionType.In(PositionType.ReceivedArticle))
                    invalidPositions.Add(position);
            foreach (var invalidPosition in invalidPositions)
            {
                // Each removed position is marked as changed and moved into RemovedPositions, so
                // it is still tracked after it leaves Positions.
                invalidPosition.HasChanged = true;
                targetProcess.Positions.Remove(invalidPosition);
                targetProcess.RemovedPositions.Add(invalidPosition);
            }
        }
    }
}
