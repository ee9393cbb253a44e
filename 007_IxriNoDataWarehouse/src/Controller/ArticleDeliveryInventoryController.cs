using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Sets IsSelectable on the storage-place rows of delivery status helpers, so that stock inside
    /// a current inventory, or outside the user's warehouses, cannot be picked for delivery.
    /// </summary>
    public static class ArticleDeliveryInventoryController
    {
        /// <summary>
        /// Checks if the article instances are used in an inventory which is currently active
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="instances">Acticle instances to check</param>
        /// <returns></returns>
        public static Dictionary<ArticleInstance, bool> ArticleIsInCurrentInventory(DataCollection dataCollection, IEnumerable<ArticleInstance> instances)
        {
            Dictionary<ArticleInstance, bool> dict = new Dictionary<ArticleInstance, bool>();

            foreach (ArticleInstance instance in instances)
            {
                // Every input starts as false, so an instance that is absent from all current
                // inventories still has an entry; a duplicate input collapses into a single entry.
                dict[instance] = false;
            }

            HashSet<string> usedInstances = new HashSet<string>();

            // An inventory counts as current when it has started, has not ended, is not finished
            // and is not deleted, with a NULL in any of these columns counting as a pass; the last
            // condition drops rows whose LEFT JOIN found no inventory.
            dataCollection.Client.QueueDbCommand("SELECT ia.ArticleHashcode FROM inventoryarticles ia LEFT JOIN inventory i ON i.Hashcode=ia.InventoryHashcode WHERE (i.Date IS NULL OR i.Date<=Now()) AND (i.EndDate IS NULL OR i.EndDate>=Now())  AND (i.IsFinished IS NULL OR i.IsFinished=0) AND (i.Deleted IS NULL OR i.Deleted=0) AND (ia.Deleted IS NULL or ia.Deleted=0) AND i.Hashcode IS NOT NULL;",
                command =>
                {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            usedInstances.Add(reader.IsDBNull(0) ? null : reader.GetString(0));
                        }
                    }
                });

            // The keys are copied with ToList so the dictionary can be written to while it is
            // looped over.
            foreach (var kvp in dict.ToList())
            {
                // The GetValueOrDefault check only keeps a value that is already true, and every
                // entry starts as false, so the result depends on the hash lookup alone.
                if (usedInstances.Contains(kvp.Key.Hashcode) && !dict.GetValueOrDefault(kvp.Key, false))
                {
                    dict[kvp.Key] = true;
                }
            }

            return dict;
        }

        /// <summary>
        /// Checks if the article summaries are used in an inventory which is currently active
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="summaries">Acticle summaries to check</param>
        /// <returns></returns>
        public static Dictionary<ArticleSummary, bool> ArticleIsInCurrentInventory(DataCollection dataCollection, IEnumerable<ArticleSummary> summaries)
        {
            Dictionary<ArticleSummary, bool> dict = new Dictionary<ArticleSummary, bool>();

            foreach (ArticleSummary summary in summaries)
            {
                dict[summary] = false;
            }

            HashSet<string> usedSummaries = new HashSet<string>();

            dataCollection.Client.QueueDbCommand("SELECT ia.ArticleSummaryHashcode FROM inventoryarticles ia LEFT JOIN inventory i ON i.Hashcode=ia.InventoryHashcode WHERE (i.Date IS NULL OR i.Date<=Now()) AND (i.EndDate IS NULL OR i.EndDate>=Now())  AND (i.IsFinished IS NULL OR i.IsFinished=0) AND (i.Deleted IS NULL OR i.Deleted=0) AND (ia.Deleted IS NULL or ia.Deleted=0) AND i.Hashcode IS NOT NULL;",
                command =>
                {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            usedSummaries.Add(reader.GetString(0));
                        }
                    }
                });

            foreach (var kvp in dict.ToList())
            {
                if (usedSummaries.Contains(kvp.Key.Hashcode) && !dict.GetValueOrDefault(kvp.Key, false))
                {
                    dict[kvp.Key] = true;
                }
            }

            return dict;
        }

        /// <summary>
        /// Checks if the tuples of summaries and cull storage places are used in an inventory which is currently active
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="massSummaries">Acticle summary and cull storage place pairs to check</param>
        /// <returns></returns>
        public static Dictionary<Tuple<ArticleSummary, WarehouseStoragePlace>, bool> ArticleIsInCurrentInventory(DataCollection dataCollection,
            IEnumerable<Tuple<ArticleSummary,WarehouseStoragePlace>> massSummaries)
        {
            Dictionary<Tuple<ArticleSummary, WarehouseStoragePlace>, bool> dict = new Dictionary<Tuple<ArticleSummary, WarehouseStoragePlace>, bool>();

            foreach (Tuple<ArticleSummary, WarehouseStoragePlace> massSummary in massSummaries)
            {
                dict[massSummary] = false;
            }

            // A list of pairs is used here, so each key is checked against every row with a linear
            // scan.
            List<Tuple<string,string>> usedSummaries = new List<Tuple<string,string>>();

            dataCollection.Client.QueueDbCommand("SELECT ia.ArticleSummaryHashcode, ia.WarehouseStoragePlaceHashcode FROM inventoryarticles ia LEFT JOIN inventory i ON i.Hashcode=ia.InventoryHashcode WHERE (i.Date IS NULL OR i.Date<=Now()) AND (i.EndDate IS NULL OR i.EndDate>=Now())  AND (i.IsFinished IS NULL OR i.IsFinished=0) AND (i.Deleted IS NULL OR i.Deleted=0) AND (ia.Deleted IS NULL or ia.Deleted=0) AND i.Hashcode IS NOT NULL;",
                command =>
                {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            usedSummaries.Add(new Tuple<string, string>(reader.GetString(0), reader.IsDBNull(1) ? null : reader.GetString(1)));
                        }
                    }
                });

            foreach (var kvp in dict.ToList())
            {
                // Both the summary hash and the storage-place hash have to match the same row, so
                // a summary that is counted at one bulk slot does not lock its other slots. A null
                // summary or slot compares as a null hash and can only match a row whose column is
                // NULL.
                if (usedSummaries.Any(t => t.Item1 == kvp.Key.Item1?.Hashcode && t.Item2 == kvp.Key.Item2?.Hashcode) && !dict.GetValueOrDefault(kvp.Key, false))
                {
                    dict[kvp.Key] = true;
                }
            }

            return dict;
        }

        /// <summary>
        /// Checks if an article instance is used in an inventory which is currently active
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="instance">Acticle instance to check</param>
        /// <returns></returns>
        public static bool ArticleIsInCurrentInventory(DataCollection dataCollection, ArticleInstance instance)
        {
            // The instance has to be usable as a dictionary key, because the indexer reads back
            // the entry that was just added for it.
            return ArticleIsInCurrentInventory(dataCollection, new List<ArticleInstance> { instance })[instance];
        }

        /// <summary>
        /// Disselectes article instances and mass article cull storage places, which are in curent inventory
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="helper"></param>
        public static void LockInventoryInstances(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> helper)
        {
            // Only helpers whose summary is instance-managed feed this query, so a null
            // ArticleInstance on such a storage-place row becomes a dictionary key and the
            // dictionary constructor throws.
            Dictionary<ArticleInstance, bool> instanceIsInCurrentInventory = ArticleIsInCurrentInventory(dataCollection, helper.Where(h => h.Summary?.ManagementType == ArticleManagementType.Instance).SelectMany(h => h.WarehouseStoragePlaceArticles.Select(wspa => wspa.ArticleInstance)));
            // Every non-null summary that is not instance-managed is checked here with each of its
            // storage places, but only MassArticle helpers read the result below.
            Dictionary<Tuple<ArticleSummary, WarehouseStoragePlace>, bool> massSummaryIsInCurrentInventory = ArticleIsInCurrentInventory(dataCollection, helper.Where(h => h.Summary != null && h.Summary.ManagementType != ArticleManagementType.Instance).SelectMany(h => h.WarehouseStoragePlaceArticles.Select(wspa => Tuple.Create(h.Summary, wspa.WarehouseStoragePlace))));
            foreach (var h in helper)
            {
                if (h.Summary?.ManagementType == ArticleManagementType.MassArticle)
                {
                    foreach (var wspa in h.WarehouseStoragePlaceArticles)
                    {
                        var summary = Tuple.Create(h.Summary, wspa.WarehouseStoragePlace);
                        // A summary and place missing from the dictionary count as not in an
                        // inventory, so the row is made selectable again.
                        if (massSummaryIsInCurrentInventory.ContainsKey(summary) && massSummaryIsInCurrentInventory[summary])
                        {
                            wspa.IsSelectable = false;
                        }
                        else
                        {
                            // Mass rows are reset to selectable on every call, which clears a lock
                            // set earlier, including one from LockSummariesNotInCurrentWarehouse,
                            // so that method has to run after this one.
                            wspa.IsSelectable = true;
                        }
                    }
                }
                else if(h.Summary?.ManagementType == ArticleManagementType.Instance)
                {
                    foreach (var wspa in h.WarehouseStoragePlaceArticles)
                    {
                        // Instance rows are only ever locked here, never unlocked, so a row that
                        // was already unselectable stays that way.
                        if (instanceIsInCurrentInventory.ContainsKey(wspa.ArticleInstance) && instanceIsInCurrentInventory[wspa.ArticleInstance])
                        {
                            wspa.IsSelectable = false;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Disselectes mass article cull storage places, which are not in curent warehouse
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="helper"></param>
        public static void LockSummariesNotInCurrentWarehouse(DataCollection dataCollection, List<ArticleDeliveryStatusHelper> helper)
        {
            foreach (var h in helper)
            {
                if (h.Summary?.ManagementType == ArticleManagementType.MassArticle)
                {
                    foreach (var wspa in h.WarehouseStoragePlaceArticles)
                    {
                        // Rows with no warehouse are left as they are, and a user with no assigned
                        // warehouses is not restricted at all.
                        if (wspa.WarehouseStoragePlace?.Warehouse != null && 
                            dataCollection.CurrentUser.Warehouses.Count > 0 && 
                            !dataCollection.CurrentUser.Warehouses.Contains(wspa.WarehouseStoragePlace.Warehouse)
                        )
                        {
                            wspa.IsSelectable = false;
                        }
                    }
                }
            }
        }
    }
}
