/*
 * Builds delivery status helpers for the positions of a position tree from earlier helpers, and
 * answers whether a whole tree or a single branch still has articles open for delivery or return.
 * Each of the three Create methods loops over a lookup of earlier helpers grouped by source
 * position hashcode and appends one new helper per group to the caller's returnList. For each
 * group, GetConnectedHelper picks the earlier helpers belonging to that part of the tree, and they
 * are passed to ArticleDeliveryStatusHelperController.CalculateStatusQuantities. Wanted and
 * disposed quantities are then read from positionDictionary. The Check methods select helpers, sum
 * positive DeliveredQuantity values as delivered and negative ones as returned, and return null
 * for a missing or empty tree.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Stateless: every method works only on the arguments it is given.
    /// </summary>
    public static class ArticleDeliveryTreeController
    {

        /// <summary>
        /// Resolves the tree child by the position's SourcePositionHashcode, so the result is the
        /// set of helpers of the position this one was derived from.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> GetConnectedHelperForTargetPosition(DataCollection dataCollection, Position position,
            List<ArticleDeliveryStatusHelper> oldHelpers, PositionDeliveryStatusTree tree)
        {
            return GetConnectedHelper(dataCollection, tree, position.SourcePositionHashcode, oldHelpers);
        }

        /// <summary>
        /// Resolves the tree child by the position's own Hashcode, so the result is the set of
        /// helpers recorded under this position itself.
        /// </summary>
        public static List<ArticleDeliveryStatusHelper> GetConnectedHelperForRootPosition(DataCollection dataCollection, Position position,
            List<ArticleDeliveryStatusHelper>oldHelpers, PositionDeliveryStatusTree tree)
        {
            return GetConnectedHelper(dataCollection, tree, position.Hashcode, oldHelpers);

        }

        /// <summary>
        /// Narrows tree to the child whose position matches positionHashcode, keeps the old helpers
        /// linked to that child's positions or to the position's source, then adds every other old
        /// helper sharing a root hash with a kept one. With no tree, or no matching child, the
        /// result is an empty list.
        /// </summary>
        private static List<ArticleDeliveryStatusHelper> GetConnectedHelper(DataCollection dataCollection, PositionDeliveryStatusTree tree, string positionHashcode,
            List<ArticleDeliveryStatusHelper> oldHelpers)
        {

            if(tree != null)
            {
                // Only direct children in Nodes are searched. SingleOrDefault throws if two
                // children share the hashcode, and yields null if none match, which skips the
                // filter below.
                tree = ((PositionDeliveryStatusTree)tree.Nodes.SingleOrDefault(t => t.Value.Hashcode == positionHashcode));
            }

            //beim Retourenprozess des Bruttolieferscheins gibt es keinen Tree
            Position position = dataCollection.Positions[positionHashcode];

            // Stays empty when tree is null, and then the root expansion below also adds nothing,
            // since there are no root hashes to collect.
            List<ArticleDeliveryStatusHelper> filteredHelpers = new List<ArticleDeliveryStatusHelper>();

            // A helper is kept if its SourcePositionHashcode or PositionHashcode is a position of
            // the subtree, or if its RootPositionHashcode equals the looked-up position's
            // SourcePositionHashcode. For example, with subtree positions A and B, a helper with
            // PositionHashcode B is kept.
            if(tree != null)
            {
                // ToDictionary throws if the subtree yields two positions with the same Hashcode;
                // the dictionary is used only for fast membership tests.
                Dictionary<string, Position> positionDictionary = tree.ToDictionary(pos => pos.Hashcode);

            //beim aufnehmen muss prüfen, ob die Position nicht vorhanden ist (sein würde) -> das heißt (entweder als Ziel- oder als Quellposition) in einem vorherigen Schritt entfernt wurde 

            
                //Helper, die noch vorhanden sind, so filtern, dass nur die in der Kette vorkommen ODER wenn sie rootHelper sind, muss die sourcePositionHashcode von dem Helper, der im Treestep mit übergeben wurde, gleich der Helper rootHashcode sein
                filteredHelpers = oldHelpers.Where(adsh =>
                        !string.IsNullOrEmpty(adsh.SourcePositionHashcode) && positionDictionary.ContainsKey(adsh.SourcePositionHashcode) ||
                        !string.IsNullOrEmpty(adsh.PositionHashcode) && positionDictionary.ContainsKey(adsh.PositionHashcode)
                                         || (position != null && position.SourcePositionHashcode == adsh.RootPositionHashcode)).ToList();
            }

            //für alle root-Helper, die noch in der Liste vorhanden sind, auch die zweiten Helper finden bzw. anhängen

            var rootHashes = filteredHelpers.Where(fh => !string.IsNullOrEmpty(fh.RootPositionHashcode))
                .Select(fh => fh.RootPositionHashcode).Distinct().ToHashSet();
            // Example: if a kept helper has root R, every old helper with root R is appended
            // unless the list already contains it by the type's equality. Helpers with a null or
            // empty root contribute no hash and pull in nothing.
            filteredHelpers.AddRange(oldHelpers.Where(oh => rootHashes.Contains(oh.RootPositionHashcode) && !filteredHelpers.Contains(oh)));

            
            return filteredHelpers;
        }



        /// <summary>
        /// Creates one helper per source-position group for position p, without article, serial or
        /// storage-place data, and appends it to returnList.
        /// </summary>
        public static void CreateArticleDeliveryStatusHelperForConfigurable(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> oldHelper, List<ArticleDeliveryStatusHelper> returnList, Position p, PositionDeliveryStatusTree tree, ILookup<string, ArticleDeliveryStatusHelper> positionLookup, Dictionary<string, Position> positionDictionary)
        {
            // Every lookup grouping has at least one element, so the group.First() calls below
            // cannot fail on an empty group.
            foreach (var group in positionLookup)
            {
                ArticleDeliveryStatusHelper helper = new ArticleDeliveryStatusHelper();
                helper.Position = p;
                helper.ProcessHashcode = p.ProcessHashcode;

                // A receipt note that has a source process takes its root process from that
                // source; otherwise the position's own process supplies it.
                if (p.Process.ProcessVariation == ProcessVariation.ReceiptNote && p.SourceProcess != null)
                {
                    helper.RootProcessHashcode = p.SourceProcess.RootProcessHashcode;
                }
                else
                {
                    helper.RootProcessHashcode = p.Process.RootProcessHashcode;
                }

                // The group key links the new helper to the source position, and it is also the
                // hashcode used to find the connected helpers.
                helper.SourcePositionHashcode = group.Key;
                helper.Name = p.Name;
   
                List<ArticleDeliveryStatusHelper> connectedHelper = GetConnectedHelper(dataCollection, tree, group.Key, oldHelper);

                // Passes null as the third argument, unlike the mass and instance variants, which
                // pass the group key.
                ArticleDeliveryStatusHelperController.CalculateStatusQuantities(helper, connectedHelper, null);

                // Runs after the status calculation, so when the first member's position is known,
                // its ChargedAmount replaces whatever WantedQuantity held before.
                if (positionDictionary.ContainsKey(group.First().PositionHashcode))
                {
                    helper.WantedQuantity = positionDictionary[group.First().PositionHashcode].ChargedAmount;
                }
                returnList.Add(helper);
            }
        }

        /// <summary>
        /// Like the configurable variant, but it also offers the article's serials as selectors and
        /// attaches them to per-storage-place clones of the article's stock.
        /// </summary>
        public static void CreateArticleDeliveryStatusHelperForMassArticle(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> oldHelper, List<ArticleDeliveryStatusHelper> returnList, Position p, ArticleSummary article, PositionDeliveryStatusTree tree, ILookup<string, ArticleDeliveryStatusHelper> positionLookup, Dictionary<string, Position> positionDictionary)
        {
            foreach (var group in positionLookup)
            {
                ArticleDeliveryStatusHelper helper = new ArticleDeliveryStatusHelper();
                helper.Position = p;

                helper.ProcessHashcode = p.ProcessHashcode;



                if (p.Process.ProcessVariation == ProcessVariation.ReceiptNote && p.SourceProcess != null)
                {
                    helper.RootProcessHashcode = p.SourceProcess.RootProcessHashcode;
                }
                else
                {
                    helper.RootProcessHashcode = p.Process.RootProcessHashcode;
                }


                helper.SourcePositionHashcode = group.Key;


                // The process is fetched through dataCollection rather than p.Process. The root
                // position is set before CalculateStatusQuantities runs, and only for receipt
                // notes.
                if (dataCollection.GetProcess(p.ProcessHashcode).ProcessVariation == ProcessVariation.ReceiptNote)
                {
                    helper.RootPositionHashcode = p.SourcePositionHashcode;
                } 

                List<SelectionHelper<Serial>> serialSelectors = new List<SelectionHelper<Serial>>();
                foreach (Serial s in article.Serials)
                {
                    bool canDeliverSerial = SerialDeliveryController.CanDeliverSerial(dataCollection.Client, s);
                    // A serial qualifies if it is already on the position, if unique selling
                    // reservation is switched off, or if it has neither a reserved nor an offered
                    // quantity.
                    bool canDoSerialTracking = p.Serials.Contains(s) || !dataCollection.IxriNoSettings.UniqueSellingSerialReservation || (s.ReservedQuantity == 0 && s.OfferedQuantity == 0);
                    if (canDeliverSerial && canDoSerialTracking)
                    {
                        SelectionHelper<Serial> selector = new SelectionHelper<Serial>();
                        selector.Content = s;
                        // Serials already on the position start both selected and preselected; all
                        // other qualifying serials start unselected.
                        selector.IsSelected = p.Serials.Contains(s);
                        selector.IsPreselected = p.Serials.Contains(s);
                        serialSelectors.Add(selector);
                    }
                }

                helper.Name = article.Name;
                List<ArticleDeliveryStatusHelper> connectedHelper = GetConnectedHelper(dataCollection, tree, group.Key, oldHelper);
                ArticleDeliveryStatusHelperController.CalculateStatusQuantities(helper, connectedHelper, group.Key);
                // The root position's figures are preferred; the first group member's position is
                // used only when the root is not in positionDictionary.
                if (positionDictionary.ContainsKey(helper.RootPositionHashcode))
                {
                    // DisposedQuantity is the number of articles on that position, and
                    // WantedQuantity is its ChargedAmount.
                    helper.DisposedQuantity = positionDictionary[helper.RootPositionHashcode].Articles.Count;
                    helper.WantedQuantity = positionDictionary[helper.RootPositionHashcode].ChargedAmount;
                }
                else if (positionDictionary.ContainsKey(group.First().PositionHashcode))
                {
                    helper.DisposedQuantity = positionDictionary[group.First().PositionHashcode].Articles.Count;
                    helper.WantedQuantity = positionDictionary[group.First().PositionHashcode].ChargedAmount;
                }


                // A fresh list per helper, so clones are never shared between groups.
                helper.WarehouseStoragePlaceArticles = new List<WarehouseStoragePlaceArticle>();
                foreach (WarehouseStoragePlaceArticle wspa in article.WarehouseStoragePlaces)
                {
                    WarehouseStoragePlaceArticle clone = new WarehouseStoragePlaceArticle();
                    // Copies the stored entry into a new object, so the selectors set next do not
                    // touch article.WarehouseStoragePlaces.
                    wspa.Clone(ref clone);
                    // Serials match a clone by storage place and by process hashcode. A serial
                    // with no process matches a clone with a null or empty ProcessHashcode, so
                    // null and empty count as equal here.
                    clone.SerialSelectors = serialSelectors.Where(s => s.Content.WarehouseStoragePlaceHashcode == clone.WarehouseStoragePlaceHashcode
                    && (string.IsNullOrEmpty(s.Content.Process?.Hashcode) && string.IsNullOrEmpty(clone.ProcessHashcode) || s.Content.Process?.Hashcode == clone.ProcessHashcode)).ToList();
                    helper.WarehouseStoragePlaceArticles.Add(clone);
                }



                returnList.Add(helper);
            }
        }

        /// <summary>
        /// Creates one helper per group for a single article instance and lists the group's
        /// instances as storage-place entries. Each entry is marked selectable from the summed
        /// delivered quantities of its earlier helpers.
        /// </summary>
        public static void CreateArticleDeliveryStatusHelperForInstanceArticle(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> oldHelper, List<ArticleDeliveryStatusHelper> returnList,
            Position position, ArticleInstance instance,
            PositionDeliveryStatusTree tree, ILookup<string, ArticleDeliveryStatusHelper> positionLookup, Dictionary<string, Position> positionDictionary, bool checkAvailability = false)
        {

            foreach (var currentGroup in positionLookup)
            {

                ArticleDeliveryStatusHelper helper = new ArticleDeliveryStatusHelper();
                helper.Position = position;

                helper.ProcessHashcode = position.ProcessHashcode;



                if (position.Process.ProcessVariation == ProcessVariation.ReceiptNote && position.SourceProcess != null)
                {
                    helper.RootProcessHashcode = position.SourceProcess.RootProcessHashcode;
                }
                else
                {
                    helper.RootProcessHashcode = position.Process.RootProcessHashcode;
                }


                helper.SourcePositionHashcode = currentGroup.Key;

                helper.Article = instance;
                helper.Barcode = instance.Summary.Barcode;
                helper.Name = instance.Summary.Name;

                // Null when the position has no root confirmation position; the quantity branch
                // below checks for that.
                helper.RootPositionHashcode = position.GetRootConfirmationPosition()?.Hashcode;


                List<ArticleDeliveryStatusHelper> connectedHelper = GetConnectedHelper(dataCollection, tree, currentGroup.Key, oldHelper);
                ArticleDeliveryStatusHelperController.CalculateStatusQuantities(helper, connectedHelper, currentGroup.Key);


                // The null check is needed because Dictionary.ContainsKey throws on a null key.
                if (helper.RootPositionHashcode != null && positionDictionary.ContainsKey(helper.RootPositionHashcode))
                {
                    helper.DisposedQuantity = positionDictionary[helper.RootPositionHashcode].Articles.Count;
                    helper.WantedQuantity = positionDictionary[helper.RootPositionHashcode].ChargedAmount;
                }
                else if (positionDictionary.ContainsKey(currentGroup.First().PositionHashcode))
                {
                    helper.DisposedQuantity = positionDictionary[currentGroup.First().PositionHashcode].Articles.Count;
                    helper.WantedQuantity = positionDictionary[currentGroup.First().PositionHashcode].ChargedAmount;
                }

                // Storage-place entries are built only when the first member's position is known.
                // Inside, positionDictionary[currentGroup.Key] is indexed directly, so the group
                // key must also be in the dictionary or a KeyNotFoundException follows.
                if (positionDictionary.ContainsKey(currentGroup.First().PositionHashcode))
                {
                    helper.WarehouseStoragePlaceArticles = new List<WarehouseStoragePlaceArticle>();
                    // Each group member's instance is looked up by its ArticleInstanceHashcode;
                    // members whose lookup gives null are skipped.
                    foreach (var subArticle in currentGroup.Select(h => dataCollection.ArticleInstances[h.ArticleInstanceHashcode]))
                    {

                        if (subArticle != null)
                        {
                            WarehouseStoragePlaceArticle wspa = new WarehouseStoragePlaceArticle();
                            wspa.ArticleSummary = subArticle.Summary;
                            wspa.ArticleInstance = subArticle;
                            // One instance is always one piece, so the amount is fixed at 1.
                            wspa.Amount = 1;


                            //das erste, das hier gemacht wird, ist die Helper nur anzeigen 
                            //wenn sie in diesem Prozessschritt oder in den spezifischen Unterprozessschritten
                            //(Prozessschritt + Earmarked etc.) oder im Quellprozess gelungen sind
                            List<ArticleDeliveryStatusHelper> filteredHelper = oldHelper.Where(adsh => adsh.ArticleInstanceHashcode == subArticle.Hashcode
                                                       && positionDictionary[currentGroup.Key].Hashcode == adsh.PositionHashcode
                                                       && position.SourcePositionHashcode == adsh.RootPositionHashcode).ToList();
                            // First pass: helpers for this instance recorded at the group's
                            // position whose root is this position's source. Second pass: helpers
                            // for the same instance whose source is one of those positions, with
                            // the same root. The first pass is materialized with ToList, so Any
                            // sees only first-pass entries.
                            filteredHelper.AddRange(oldHelper.Where(adsh => adsh.ArticleInstanceHashcode == subArticle.Hashcode
                                                       && filteredHelper.Any(h => adsh.SourcePositionHashcode == h.PositionHashcode && position.SourcePositionHashcode == adsh.RootPositionHashcode)).ToList());

                            // Every filtered helper already has this instance's hashcode, so this
                            // only tests for a non-empty list; instances with no matching history
                            // get no entry.
                            if (filteredHelper.Any(fh => fh.ArticleInstanceHashcode == subArticle.Hashcode))
                            {
                                //um die Frage zu beantworten, ob die Helper auswählbar sind, auf 
                                //den Rootprozess oder den bruttolieferschein gehen  
                                //hintergrund ist der anwendungsfall "Einlagern von doku"
                                //wenn dort die Helper nur dann auswählbar sind wenn es Bestand gibt, dann ist die Abgangslücke nicht mehr sichtbar,
                                //daher muss man hier den Referenzprozess und nicht den Helper-Prozess anschauen
                                Process p;
                                // Selectability is judged against the root process when it is set
                                // and can be resolved, and otherwise against the position's own
                                // process.
                                if (string.IsNullOrEmpty(position.Process.RootProcessHashcode))
                                {
                                    p = position.Process;
                                }
                                else
                                {
                                    p = dataCollection.GetProcess(position.Process.RootProcessHashcode) ?? position.Process;
                                }


                                //AbgangsAnalyse Prozess
                                if (p.ProcessVariation == ProcessVariation.Order)
                                {
                                    //am Bruttolieferschein 
                                    if (position.Process.ProcessVariation == ProcessVariation.ReceiptNote)
                                    {
                                        // Example with earlier DeliveredQuantity values 1 and -1,
                                        // which sum to 0: this branch (Order root, receipt note)
                                        // makes the entry selectable because the sum is at least
                                        // 0.
                                        if (filteredHelper.Sum(adsh => adsh.DeliveredQuantity) >= 0)
                                        {
                                            wspa.IsSelectable = true;
                                        }
                                        else
                                        {
                                            wspa.IsSelectable = false;
                                        }
                                    }
                                    //am Prozess
                                    else
                                    {
                                        //um bei Lieferungen aus der Abgangsanalyse heraus die Auswahl der aktuell nicht verfügbaren Mietartikel zu deaktivieren, ohne aber tatsächlich den gesamten Prozess in dem Fall zu verbieten
                                        if (filteredHelper.Sum(adsh => adsh.DeliveredQuantity) < 0
                                            && (!checkAvailability || (subArticle.Summary.ArticleType == ArticleType.Rental ? subArticle.IsAvailable : true)))
                                        {
                                            // The same sum of 0 is not below 0, so the entry stays
                                            // unselectable. When checkAvailability is set, rental
                                            // instances additionally need IsAvailable, while other
                                            // article types always pass.
                                            wspa.IsSelectable = true;
                                        }
                                        else
                                        {
                                            wspa.IsSelectable = false;
                                        }
                                    }
                                }
                                //ZugangsAnalyse Prozess
                                else 
                                {
                                    //am Bruttolieferschein 
                                    if (position.Process.ProcessVariation == ProcessVariation.ReceiptNote)
                                    {
                                        // Here the sum must be strictly positive, so the sum of 0
                                        // from the example gives false.
                                        if (filteredHelper.Sum(adsh => adsh.DeliveredQuantity) > 0)
                                        {
                                            wspa.IsSelectable = true;
                                        }
                                        else
                                        {
                                            wspa.IsSelectable = false;
                                        }
                                    }
                                    //am Prozess
                                    else
                                    {
                                        // A sum of 0 passes here, subject to the same rental
                                        // availability rule as in the Order branch.
                                        if (filteredHelper.Sum(adsh => adsh.DeliveredQuantity) <= 0
                                            && (!checkAvailability || (subArticle.Summary.ArticleType == ArticleType.Rental ? subArticle.IsAvailable : true)))
                                        {
                                            wspa.IsSelectable = true;
                                        }
                                        else
                                        {
                                            wspa.IsSelectable = false;
                                        }
                                    }

                                }
                                
                                

                                // Runs only for entries with matching helper history, after
                                // IsSelectable is decided.
                                WarehouseStoragePlace possibleWsp = ArticleDeliveryController.GetBestMatchingWarehouseStoragePlaceForReceiptReturn(dataCollection, wspa,helper);

                                wspa.WarehouseStoragePlace = possibleWsp;
                                // The list was created in the enclosing branch, so it exists
                                // whenever this line runs.
                                helper.WarehouseStoragePlaceArticles.Add(wspa);
                            }
                        }

                    }
                }
                // Set for every helper this method creates, whether or not any storage-place
                // entries were added.
                helper.InstanceEnabled = true;
                returnList.Add(helper);
            }
                
        }


        //prüft, ob noch offene Artikel im gesamten Baum vorhanden sind
        //funktioniert nur wenn das DeliveredQuantity immer im jeweiligen Helperobjekt vom Prozess bzw. Unterprozess steht
        public static bool? CheckHelperTreeNotFullyReturned(ITreeNode<Position> tree, List<ArticleDeliveryStatusHelper> oldHelpers)
        {
            // Null, not false, signals that there was no tree to evaluate.
            if (tree == null || tree.Count == 0)
                return null;

            //alte Helper aus dem Baum sammeln
            List<ArticleDeliveryStatusHelper> filteredHelpers =
                oldHelpers.Where(h => tree.Any(p => p.Hashcode == h.PositionHashcode)).ToList();


            // Only helpers whose PositionHashcode is some position of the tree count; helpers
            // linked only through source or root are ignored.
            decimal deliveredQuantity = filteredHelpers.Where(h => h.DeliveredQuantity > 0).Sum(h => h.DeliveredQuantity);

            // Negative DeliveredQuantity values are returns, so they are flipped to a positive
            // returned total.
            decimal returnedQuantity = filteredHelpers.Where(h => h.DeliveredQuantity < 0).Sum(h => h.DeliveredQuantity) * -1;

            //potenziell überrückgegebene Artikel werden als offen angesehen um die detailverfolgung zu sehen
            //wenn jedoch überrückgegeben wurde muss es im übergeordneten Prozess vermerkt werden
            bool? outstanding;

            // The result is true only when deliveries exceed returns. Examples: 3 and -1 give 2,
            // so true; 2 and -2 give 0, so false; 1 and -3 give -2, so an over-returned tree also
            // yields false.
            if (deliveredQuantity - returnedQuantity > 0)
            {
                outstanding = true;
            }
            else
            {
                outstanding = false;
            }


            return outstanding;
        }



        //prüft, ob für die angegebene Menge noch nicht enthaltene Artikel enthalten sind (das heißt, es sollte immer nur das erste Element aufgerufen werden)
        //funktioniert nur wenn das DeliveredQuantity immer im jeweiligen Helperobjekt vom Prozess bzw. Unterprozess steht
        public static bool? CheckHelperTreeNotFullyDelivered(ITreeNode<Position> tree, List<ArticleDeliveryStatusHelper> oldHelpers)
        {
            // Null, not false, means there was no tree to check.
            if (tree == null || tree.Count == 0)
                return null;

            //alte Helper aus dem Baum sammeln
            List<ArticleDeliveryStatusHelper> filteredHelpers =
                oldHelpers.Where(h => tree.Any(p => p.Hashcode == h.PositionHashcode)).ToList();


            // Returns are not subtracted, so a return does not reopen the delivery.
            decimal deliveredQuantity = filteredHelpers.Where(h => h.DeliveredQuantity > 0).Sum(h => h.DeliveredQuantity);
            
            // Compares against the root node's ChargedAmount. Example: charged 5 and deliveries of
            // 2 and 2 leave 1, so the result is true.
            if (tree.Value.ChargedAmount - deliveredQuantity > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //prüft, ob der Artikel noch nicht vollständig enthalten ist
        //funktioniert nur wenn das DeliveredQuantity immer im jeweiligen Helperobjekt vom Prozess bzw. Unterprozess steht
        public static bool? CheckHelperBranchNotFullyReturned(ITreeNode<Position> tree, List<ArticleDeliveryStatusHelper> oldHelpers)
        {
            // Unlike the tree check, this matches helpers only against the node's own position, by
            // position, source or root links.
            if (tree == null || tree.Count == 0)
                return null;

            //alte Helper aus dem Baum sammeln
            List<ArticleDeliveryStatusHelper> filteredHelpers =
                oldHelpers.Where(h => tree.Value.Hashcode == h.PositionHashcode || tree.Value.Hashcode == h.SourcePositionHashcode || tree.Value.SourcePositionHashcode == h.SourcePositionHashcode
                || tree.Value.Hashcode == h.RootPositionHashcode || tree.Value.SourcePositionHashcode == h.RootPositionHashcode).ToList();


            // Because string == treats two nulls as equal, a node without a SourcePositionHashcode
            // also matches every helper whose source or root hash is null.
            decimal deliveredQuantity = filteredHelpers.Where(h => h.DeliveredQuantity > 0).Sum(h => h.DeliveredQuantity);

            decimal returnedQuantity = filteredHelpers.Where(h => h.DeliveredQuantity < 0).Sum(h => h.DeliveredQuantity) * -1;


            // Same rule as the tree version: true only when deliveries exceed returns, so an
            // exactly balanced or over-returned branch gives false.
            if (deliveredQuantity - returnedQuantity > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the node's own position is still short of its ChargedAmount, counting
        /// helpers recorded at the position or sourced from it.
        /// </summary>
        public static bool? CheckHelperBranchNotFullyDelivered(ITreeNode<Position> tree, List<ArticleDeliveryStatusHelper> oldHelpers)
        {
            // Null signals that there was no node to check.
            if (tree == null || tree.Count == 0)
                return null;

            //alte Helper aus dem Baum sammeln
            List<ArticleDeliveryStatusHelper> filteredHelpers =
                oldHelpers.Where(h => tree.Value.Hashcode == h.PositionHashcode || tree.Value.Hashcode == h.SourcePositionHashcode).ToList();


            // Only positive quantities are summed, so returns never lower the delivered total.
            decimal deliveredQuantity = filteredHelpers.Where(h => h.DeliveredQuantity > 0).Sum(h => h.DeliveredQuantity);


            // Example: ChargedAmount 3 with one delivery of 3 leaves 0, so the result is false.
            if (tree.Value.ChargedAmount - deliveredQuantity > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
