/*
 * Keeps one inventory process per warehouse in step with an Inventory, creating, updating or
 * deleting these processes through StoringProcessor. Creation and update run on background threads
 * and only when the InventoryArticleNotAvailable setting is on; the caller returns at once, and
 * exceptions are only logged. Creation groups counted article instances and mass articles into
 * positions by article summary. Update rewrites the names and working days of existing processes,
 * and deletion flags them IsDeleted. Existing processes are found by process type and by the
 * inventory hashcode stored as their Identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller
{
    public class InventoryController
    {
        public static void CreateInventoryProcesses(DataCollection dataCollection, Inventory inventory)
        {
            if (inventory != null && dataCollection.IxriNoSettings.InventoryArticleNotAvailable)
            {
                new Thread(() =>
                {
                    // A background thread does not keep the application alive at shutdown, so work
                    // still running at exit is abandoned.
                    Thread.CurrentThread.IsBackground = true;
                    try
                    {
                        // Counted articles carry their own instance and warehouse. Mass articles
                        // have no instance, and their warehouse is found through the storage place
                        // below.
                        var distinctArticleInstances = inventory.InventoryArticles.Where(a => a != null && a.Article != null).Select(a => a.Article).ToList();

                        var warehousesFromArticleInstances = distinctArticleInstances.Select(i => i.Warehouse).ToList();

                        // The storage place is looked up by its hashcode in
                        // dataCollection.WarehouseStoragePlaces.
                        var warehousesFromMassArticles = inventory.InventoryArticles.Where(a => a != null && a.IsMassArticle).Select(a => 
                                                         dataCollection.WarehouseStoragePlaces[a.WarehouseStoragePlaceHashcode]?.Warehouse).ToList();
                        
                        List<Warehouse> warehouses = warehousesFromArticleInstances.Distinct().ToList();

                        warehouses.AddRange(warehousesFromMassArticles);

                        // Distinct merges warehouses that appear both among instance warehouses
                        // and among mass-article warehouses, so each call yields one process per
                        // warehouse, with that warehouse as both source and target.
                        foreach (Warehouse warehouse in warehouses.Distinct().ToList())
                        {
                            var process = new Process
                            {
                                IsLoaded = true,
                                ProcessType = ProcessType.InventoryProcess,
                                ProcessVariation = ProcessVariation.Confirmation,
                                Identifier = inventory.Hashcode,
                                EventName = inventory.Name,
                                WorkingDays = WorkingDay.GetWorkingDaysFromDateTime(inventory.Date, inventory.EndDate),
                                SourceWarehouse = warehouse,
                                TargetWarehouse = warehouse
                            };

                            foreach (var instance in distinctArticleInstances.Where(i => i.Warehouse == warehouse))
                            {
                                // First check, if process already contains articles with this summary
                                var position = process.Positions.FirstOrDefault(p => p.ArticleSummary == instance.Summary);
                                // Instances that share a summary share one position, so the
                                // position is created only for the first instance of that summary.
                                if (position == null)
                                {
                                    position = new Position
                                    {
                                        IsLoaded = true,
                                        PositionType = PositionType.Article,
                                        ArticleSummary = instance.Summary,
                                        Name = instance.Summary?.Name,
                                        Process = process,
                                        WorkingDays = WorkingDay.GetWorkingDaysFromDateTime(inventory.Date, inventory.EndDate),
                                        WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays
                                    };
                                    process.Positions.Add(position);
                                }

                                // Each instance becomes its own PositionArticle with quantity 1,
                                // linked back to the shared position.
                                PositionArticle pa = new PositionArticle()
                               {
                                    IsLoaded = true,
                                    Article = instance,
                                    ArticleSummary = instance.Summary,
                                    Position = position,
                                    Quantity = 1
                                };

                               position.Articles.Add(pa);

                               // ChargedAmount is reset to the article count after each add, so
                               // three instances of one summary end at 3. This loop runs before
                               // the mass-article loop, which adds onto that value; in the
                               // opposite order, this assignment would overwrite the mass amounts.
                               position.ChargedAmount = position.Articles.Count;
                            }

                            foreach (var inventoryArticle in inventory.InventoryArticles.Where(ia => ia != null && ia.IsMassArticle && dataCollection.WarehouseStoragePlaces[ia.WarehouseStoragePlaceHashcode]?.Warehouse == warehouse))
                            {
                                var position = process.Positions.FirstOrDefault(p => p.ArticleSummary == inventoryArticle.ArticleSummary);
                                if (position == null)
                                {
                                    position = new Position
                                    {
                                        IsLoaded = true,
                                        PositionType = PositionType.Article,
                                        ArticleSummary = inventoryArticle.ArticleSummary,
                                        Name = inventoryArticle.ArticleSummary?.Name,
                                        Process = process,
                                        WorkingDays = WorkingDay.GetWorkingDaysFromDateTime(inventory.Date, inventory.EndDate),
                                        WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseProcessWorkingDays,
                                        ChargedAmount = 0
                                    };

                                    process.Positions.Add(position);
                                }

                                // Mass amounts accumulate onto the position. With the three
                                // instances above and a mass article of Amount 5 for the same
                                // summary, ChargedAmount becomes 8.
                                position.ChargedAmount += inventoryArticle.Amount;
                            }

                            // The stored process is then appended to dataCollection.Processes,
                            // where GetInventoryProcesses finds it later by Identifier.
                            StoringProcessor.HandleStorable(process);

                            dataCollection.Processes.Add(process);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure ends the whole thread, but processes already stored for
                        // earlier warehouses stay stored.
                        e.Log();
                    }
                }).Start();
            }
        }

        public static void UpdateInventoryProcesses(DataCollection dataCollection, Inventory inventory)
        {
            if (inventory != null && dataCollection.IxriNoSettings.InventoryArticleNotAvailable)
            {
                new Thread(() =>
                {
                    Thread.CurrentThread.IsBackground = true;
                    try
                    {
                        // When articles were removed, the processes are rebuilt from scratch.
                        // Deletion runs synchronously on this thread, then
                        // CreateInventoryProcesses starts its own thread to build the new
                        // processes.
                        if (inventory.RemovedInventoryArticles.Count > 0)
                        {
                            DeleteInventoryProcesses(dataCollection, inventory);
                            CreateInventoryProcesses(dataCollection, inventory);
                            return;
                        }
                        
                        List<Process> receipts = GetInventoryProcesses(dataCollection, inventory);
                        // forceReload fills Positions from storage before the loop below rewrites
                        // them. That loop changes only the name and the working days, not the
                        // articles or the amounts.
                        Position.LoadPositionsForProcesses(dataCollection.Configuration, dataCollection.Client, receipts, forceReload: true);
                        
                        foreach (Process receipt in receipts)
                        {
                            receipt.EventName = inventory.Name;
                            receipt.WorkingDays = WorkingDay.GetWorkingDaysFromDateTime(inventory.Date, inventory.EndDate);
                            receipt.Positions.ForEach(p => p.WorkingDays = WorkingDay.GetWorkingDaysFromDateTime(inventory.Date, inventory.EndDate));
                        }

                        StoringProcessor.HandleStorable(receipts);
                    }
                    catch (Exception e)
                    {
                        e.Log();
                    }
                }).Start();
            }
        }

        /// <summary>
        /// Runs on the calling thread and, unlike creation and update, does not check the
        /// InventoryArticleNotAvailable setting. The processes are flagged as deleted rather than
        /// removed, and that flag is passed on through StoringProcessor.
        /// </summary>
        public static void DeleteInventoryProcesses(DataCollection dataCollection, Inventory inventory)
        {
            if (inventory != null)
            {
                List<Process> storings = GetInventoryProcesses(dataCollection, inventory);
                storings.ForEach(p=>p.IsDeleted = true);

                StoringProcessor.HandleStorable(storings);
            }
        }

        /// <summary>
        /// The filter's out value is discarded. The returned list comes from
        /// dataCollection.Processes in memory, matching InventoryProcess type and the inventory
        /// hashcode as Identifier.
        /// </summary>
        private static List<Process> GetInventoryProcesses(DataCollection dataCollection, Inventory inventory)
        {
            ProcessSqlFilter.Filter(dataCollection, inventory.Hashcode, false, false, false, false, null, null,
                                    ProcessType.InventoryProcess.SingleObjectToList(), null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out _);

            return dataCollection.Processes.Where(p => p.ProcessType == ProcessType.InventoryProcess && p.Identifier == inventory.Hashcode).ToList();
        }
    }
}
