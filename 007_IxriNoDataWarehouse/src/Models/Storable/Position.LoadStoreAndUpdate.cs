/*
 * Loads positions for a set of processes with their articles, texts, subgroups, supplies and
 * working days, and writes a single position back either as a new record (Store) or as an update
 * (Update). Loading quotes the process hashcodes into one SQL list and starts four background
 * loads of tax, account, article and text records. It then fetches the positions, attaches the
 * related records and hands each process its positions. GetWorkingDays then spreads the working
 * days over processes, subgroups and positions and applies the inheritance variants. Store and
 * Update both take over inherited working days as the position's own before persisting, and both
 * adjust article summary quantities by process variation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading.Tasks;
using DatabaseApi.Adapter;
using IxriNo.Core.Models;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using CyraRex.Controller;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Position : StorableBase, IExportable, IOrderable, ISimpleHighlightable
    {
        /// <summary>
        /// Takes the processes as the scope and fills each one's Positions and PositionSubGroups.
        /// Each position's Articles, Translations and TemporaryArticles are rebuilt, and working
        /// days are loaded only when loadWorkingDays is set.
        /// </summary>
        public static void LoadPositionsForProcesses(Configuration configuration, Database client,
            IEnumerable<Process> processes, bool loadDocuments = true, bool forceReload = false,
            bool loadWorkingDays = true)
        {
            // Wraps each hashcode in single quotes and doubles embedded quotes, then joins them
            // with commas; for example hashcodes a and b'c give 'a','b''c'. A null hashcode
            // becomes ''.
            string processHashcodes =
                string.Join(",", processes.Select(p => "'" + p.Hashcode?.Replace("'", "''") + "'").ToArray());

            // With no processes the joined string is empty, and the whole load is skipped, leaving
            // every collection untouched.
            if (!string.IsNullOrEmpty(processHashcodes))
            {
                var positions = new List<Position>();
                var positionArticles = new List<PositionArticle>();
                var positionTexts = new List<PositionText>();
                // Loads tax texts and tax copies for the non-deleted positions of these processes.
                // Only the task's completion is awaited below.
                var positionTaxTexts = Task.Run(() =>
                {
                    // The filter refers to the outer row through alias c0, so it depends on the
                    // query the controller builds around this condition.
                    DataCollection.CurrentInstance.GenericStorableController
                        .LoadAll<TaxText>(null, null, $@"EXISTS( SELECT ptc.Hashcode FROM position_taxcopies ptc WHERE c0.OwnerHashcode = ptc.Hashcode AND ptc.IsDeleted = 0 AND ptc.Hashcode IN(SELECT TaxCopyHashcode FROM positions WHERE ProcessHashcode IN({processHashcodes}) AND Deleted = 0) )",
                            true);
                    DataCollection.CurrentInstance.GenericStorableController
                        .LoadAll<PositionTaxCopy>(null, null, $@"Hashcode IN(SELECT TaxCopyHashcode FROM positions WHERE ProcessHashcode IN({processHashcodes}) AND Deleted = 0)",
                            true);
                });
                // Walks positions to account copies to their tax copies, and loads the tax texts,
                // account tax copies and account copies along that chain.
                var positionAccountTaxTexts = Task.Run(() =>
                {
                    string query = $@" EXISTS( 
                                            SELECT patc.Hashcode 
                                            FROM positionaccount_taxcopies patc
                                            WHERE c0.OwnerHashcode = patc.Hashcode 
                                            AND patc.IsDeleted = 0
                                            AND EXISTS (
	                                            SELECT 1 FROM position_accountcopies pac
                                                WHERE pac.TaxCopyHashcode = patc.Hashcode
                                               AND pac.Hashcode IN(SELECT AccountCopyHashcode FROM positions WHERE ProcessHashcode IN({processHashcodes}) AND Deleted = 0)
                                             ) )";
                    DataCollection.CurrentInstance.GenericStorableController
                        .LoadAll<TaxText>(null, null, query,
                            true);
                    DataCollection.CurrentInstance.GenericStorableController
                        .LoadAll<PositionAccountTaxCopy>(null, null, $@"Hashcode IN(SELECT pac.TaxCopyHashcode FROM position_accountcopies pac INNER JOIN positions p ON p.AccountCopyHashcode = pac.Hashcode WHERE p.ProcessHashcode IN({processHashcodes}) AND p.Deleted = 0 AND pac.IsDeleted = 0)",
                            true);
                    DataCollection.CurrentInstance.GenericStorableController
                        .LoadAll<PositionAccountCopy>(null, null, $@"Hashcode IN(SELECT AccountCopyHashcode FROM positions WHERE ProcessHashcode IN({processHashcodes}) AND Deleted = 0)",
                            true);
                });
                // Replaces the captured positionArticles list with the loaded result when the task
                // completes.
                var articles = Task.Run(() => positionArticles = DataCollection.CurrentInstance
                    .GenericStorableController
                    .LoadAll<PositionArticle>(null,
                        null, $"PositionHashcode IN(SELECT Hashcode FROM positions WHERE ProcessHashcode IN({processHashcodes}) AND Deleted = 0)",
                        true));
                // Same pattern for position texts, keyed by OwnerHashcode, which the lookup below
                // uses to fill Translations.
                var positionTranslations = Task.Run(() => positionTexts = DataCollection.CurrentInstance
                    .GenericStorableController
                    .LoadAll<PositionText>(null,
                        null, $"OwnerHashcode IN(SELECT Hashcode FROM positions WHERE ProcessHashcode IN({processHashcodes}) AND Deleted = 0)",
                        true));

                // Articles are skipped during the position load because they are attached by hand
                // from the parallel article query further down.
                LoadingOptions loadingOptions = new LoadingOptions
                {
                    SkipLoadProperties = new List<string>{"Articles"}
                };
                
                // Without forceReload, only the hashcodes of non-deleted positions are read, and
                // the position collection's EnsureLoaded resolves them.
                if (!forceReload)
                {
                    var positionHashcodes = new List<string>();
                    // The callback keeps only non-empty hashcodes from the reader.
                    client.QueueDbCommand(
                        $"SELECT Hashcode FROM positions WHERE ProcessHashcode IN ({processHashcodes}) AND Deleted = 0",
                        cmd =>
                        {
                            using (var positionReader = cmd.ExecuteReader())
                            {
                                while (positionReader.Read())
                                {
                                    string hc = ReaderConversion.ToString(positionReader, "Hashcode");

                                    if (!string.IsNullOrEmpty(hc))
                                    {
                                        positionHashcodes.Add(hc);
                                    }
                                }
                            }
                        });

                    // When no positions exist, positions stays empty, so every process ends up
                    // with an empty Positions list and PositionsLoaded set.
                    if (positionHashcodes.Any())
                    {
                        // The related records must finish loading before the positions are
                        // resolved, so this waits on all four background tasks first.
                        Task.WaitAll(positionAccountTaxTexts, positionTaxTexts, articles, positionTranslations);
                        positions = DataCollection.CurrentInstance.Positions.EnsureLoaded(positionHashcodes, loadingOptions);
                    }
                }
                else
                {
                    // forceReload skips the hashcode query and loads the positions straight from
                    // the table after the background loads finish.
                    Task.WaitAll(positionAccountTaxTexts, positionTaxTexts, articles, positionTranslations);
                    positions.AddRange(DataCollection.CurrentInstance.GenericStorableController
                        .LoadAll<Position>(loadingOptions, null, "ProcessHashcode IN(" + processHashcodes + ")"));
                }

                // A lookup returns an empty sequence for a missing key, so a position without
                // articles or texts gets cleared, empty lists rather than an error.
                var groupedPositionArticles = positionArticles.ToLookup(pa => pa.PositionHashcode);
                var groupedPositionTexts = positionTexts.ToLookup(pt => pt.OwnerHashcode);

                foreach (var pos in positions)
                {
                    // When working days will be loaded, the list is emptied so GetWorkingDays can
                    // refill it without stale entries. Otherwise the existing list stays and the
                    // position is flagged as intentionally empty.
                    if (loadWorkingDays)
                    {
                        if (pos.WorkingDays != null)
                        {
                            pos.WorkingDays.Clear();
                        }
                        else
                        {
                            pos.WorkingDays = new List<WorkingDay>();
                        }

                        pos.WorkingDaysIntentionallyEmpty = false;
                    }
                    else
                    {
                        pos.WorkingDaysIntentionallyEmpty = true;
                    }

                    pos.Articles.Clear();
                    pos.Articles.AddRange(groupedPositionArticles[pos.Hashcode]);
                    pos.Translations.Clear();
                    pos.Translations.AddRange(groupedPositionTexts[pos.Hashcode]);
                    // Cleared here and rebuilt in the second pass once the articles are attached.
                    pos.TemporaryArticles.Clear();
                }

                // Subgroups are loaded synchronously after the positions, and each process takes
                // only the subgroups whose ProcessHashcode matches its own.
                var positionSubGroups = DataCollection.CurrentInstance.GenericStorableController
                    .LoadAll<PositionSubGroup>(null, null, "ProcessHashcode IN(" + processHashcodes + ")",
                        true);

                foreach (var process in processes)
                {
                    process.PositionSubGroups.Clear();
                    process.PositionSubGroups.AddRange(positionSubGroups
                        .Where(sg => sg.ProcessHashcode == process.Hashcode));

                    // Sets the back-reference so each subgroup points at the process instance that
                    // now holds it.
                    process.PositionSubGroups.ForEach(psg => psg.Process = process);
                }

                var groupedPositionSubGroups = positionSubGroups.ToLookup(sg => sg.Hashcode);

                foreach (var pos in positions)
                {
                    // A position's temporary articles are the Article objects of its position
                    // articles whose own PositionHashcode points back at this position. Entries
                    // with a null Article are dropped.
                    pos.TemporaryArticles =
                        pos.Articles.Where(pa => pa.Article != null && pa.Article.PositionHashcode == pos.Hashcode)
                            .Select(pa => pa.Article).ToList();

                    if (!string.IsNullOrEmpty(pos.SupplyHashcode))
                    {
                        // The supply is looked up only when a SupplyHashcode is set, and the
                        // supply reference is otherwise left as it was.
                        pos.Supply = DataCollection.CurrentInstance.Supplies[pos.SupplyHashcode];
                    }

                    // FirstOrDefault yields null when the subgroup hashcode has no matching loaded
                    // subgroup.
                    pos.PositionSubGroup = groupedPositionSubGroups[pos.SubGroupHashcode].FirstOrDefault();
                }

                // Groups the positions by process, so a position whose ProcessHashcode matches
                // none of the given processes is attached to none of them.
                var groupedPositions = positions.ToLookup(p => p.ProcessHashcode);

                foreach (var process in processes)
                {
                    process.Positions.Clear();
                    process.Positions.AddRange(groupedPositions[process.Hashcode].ToList());
                    process.PositionsLoaded = true;
                }
                
                // Runs after the positions and subgroups are attached to their processes, because
                // the working day fallback below reads process.Positions.
                if (loadWorkingDays)
                {
                    GetWorkingDays(configuration, client, processes, positionSubGroups, positions);
                }
            }
        }

        /// <summary>
        /// Clears and refills the working days of the given processes, subgroups and positions from
        /// the database. It then resolves the UseProcessWorkingDays and
        /// UsePositionSubGroupWorkingDays variants by copying the parent's list.
        /// </summary>
        public static void GetWorkingDays(Configuration configuration, Database client,
            IEnumerable<Process> processes, IEnumerable<PositionSubGroup> positionSubGroups, List<Position> positions)
        {
            foreach (var process in processes)
            {
                process.WorkingDays.Clear();
            }

            foreach (var positionSubGroup in positionSubGroups)
            {
                positionSubGroup.WorkingDays.Clear();
            }

            var groupedProcesses = processes.ToLookup(p => p.Hashcode);
            var groupedPositionSubGroups = positionSubGroups.ToLookup(sg => sg.Hashcode);
            var groupedPositions = positions.ToLookup(p => p.Hashcode);

            // Records the working day hashcodes each position already holds, and is used to skip
            // duplicates. ToDictionary needs distinct hashcodes, so two different Position objects
            // with the same hashcode would make it throw.
            Dictionary<string, HashSet<string>> positionWorkingDayMap =
                positions.Distinct().ToDictionary(p => p.Hashcode,
                    p => p.WorkingDays.Select(w => w.Hashcode).ToHashSet());
            
            string processHashcodes =
                string.Join(",", processes.Select(p => "'" + p.Hashcode?.Replace("'", "''") + "'"));

            // Selects the non-deleted working days of the processes that are either unattached to
            // a position or attached to a non-deleted one.
            string whereClause = @"ProcessHashcode IN(" + processHashcodes + @") AND Deleted = 0
                                AND (
	                                PositionHashcode IS NULL OR PositionHashcode = '' 
	                                OR EXISTS (
		                                SELECT 1 FROM positions pos
		                                WHERE pos.Hashcode = PositionHashcode
		                                AND pos.Deleted = 0
                                )	);";
            
            // Sorting by date here means each list built from this loop receives its days in date
            // order.
            var workingDays = DataCollection.CurrentInstance.GenericStorableController.LoadAll<WorkingDay>(null,
                    null, whereClause). 
                OrderBy(wd => wd.Date).ToList();
            
            foreach (var workingDay in workingDays)
            {
                // A day without a position goes to its subgroup if it names one, else to its
                // process. A day with a position goes to that position if it is among the loaded
                // ones.
                if (string.IsNullOrEmpty(workingDay.PositionHashcode))
                {
                    if (string.IsNullOrEmpty(workingDay.PositionSubGroupHashcode))
                    {
                        var process = groupedProcesses[workingDay.ProcessHashcode].FirstOrDefault();

                        workingDay.Process = process;
                        process.WorkingDays.Add(workingDay);
                    }
                    else
                    {
                        var positionSubGroup =
                            groupedPositionSubGroups[workingDay.PositionSubGroupHashcode].FirstOrDefault();

                        // A day whose subgroup is not among the loaded subgroups is skipped.
                        if (positionSubGroup != null)
                        {
                            workingDay.PositionSubGroup = positionSubGroup;
                            positionSubGroup.WorkingDays.Add(workingDay);
                        }
                    }
                }
                else
                {

                    var position = groupedPositions[workingDay.PositionHashcode].FirstOrDefault();

                    if (position != null)
                    {
                        if (position.WorkingDays == null)
                        {
                            position.WorkingDays = new List<WorkingDay>();
                        }

                        // Skips a day the position already holds. If the position held day X when
                        // loading started, a loaded X is not added twice, and the map is updated
                        // so repeats in this loop are skipped too.
                        if (!positionWorkingDayMap[position.Hashcode].Contains(workingDay.Hashcode))
                        {
                            workingDay.Position = position;
                            position.WorkingDays.Add(workingDay);
                            positionWorkingDayMap[position.Hashcode].Add(workingDay.Hashcode);
                        }
                    }
                }
            }

            // Subgroups are resolved before positions, so a position that uses subgroup days also
            // gets process days passed on through its subgroup. The subgroup list becomes null if
            // its process is not in the set.
            foreach (var psg in positionSubGroups.Where(psg =>
                psg.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseProcessWorkingDays))
            {
                psg.WorkingDays = groupedProcesses[psg.ProcessHashcode].FirstOrDefault()?.WorkingDays?.ToList();
            }


            foreach (var pos in positions)
            {
                // use the WorkingDays of the process for the position 
                if (pos.WorkingDaysUsageVariation == WorkingDaysUsageVariation.UseProcessWorkingDays)
                {
                    // ToList gives the position its own list, distinct from the process's list. A
                    // missing process or list falls back to an empty list, unlike the subgroup
                    // case above.
                    pos.WorkingDays =
                        groupedProcesses[pos.ProcessHashcode].FirstOrDefault()?.WorkingDays?.ToList() ??
                        new List<WorkingDay>();
                }
                // use the WorkingDays of the positionSubGroup for the position 
                else if (pos.WorkingDaysUsageVariation ==
                         WorkingDaysUsageVariation.UsePositionSubGroupWorkingDays)
                {
                    pos.WorkingDays =
                        groupedPositionSubGroups[pos.SubGroupHashcode].FirstOrDefault()?.WorkingDays?.ToList() ??
                        new List<WorkingDay>();
                }
            }

            foreach (var process in processes)
            {
                // Process days came in date order, and the sort makes sure the final list is
                // ordered too.
                process.WorkingDays = process.WorkingDays.OrderBy(wd => wd.Date).ToList();

                // When a process has no days and the setting allows no rental without working
                // days, its days are derived from its positions instead.
                if ((process.WorkingDays.Count == 0) &&
                    positions != null && !DataCollection.CurrentInstance.IxriNoSettings.RentalWithoutWorkingDays)
                {
                    process.WorkingDays =
                        WorkingDay.GetWorkingDaysForProcessFromPositions(configuration, client, process.Positions);
                }
            }
        }

        /// <summary>
        /// Saves a new position. The position becomes the owner of its working days, then the days,
        /// the definition with its tax and account copies, and the temporary articles are
        /// persisted, and the article summary quantities are adjusted for a new position.
        /// </summary>
        public void Store()
        {
            // Whatever variant was active before, the position from now on uses its own working
            // days.
            WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseOwnWorkingDays;

            // Days without a PositionHashcode came from the process or a subgroup. The objects
            // returned by CloneWorkingDays take their place in the list, and the removed originals
            // are left untouched by the loop below.
            var workingDayClone = WorkingDayController.CloneWorkingDays(WorkingDays.Where(wd =>
                string.IsNullOrEmpty(wd.PositionHashcode)).ToList());

            WorkingDays.RemoveAll(wd => string.IsNullOrEmpty(wd.PositionHashcode));

            WorkingDays.AddRange(workingDayClone);

            // Each remaining day is pointed at this position and its process before the save.
            foreach (WorkingDay wd in WorkingDays)
            {
                wd.Process = Process;
                wd.Position = this;
            }

            DataCollection.CurrentInstance.GenericStorableController.Save(WorkingDays);

            StoreDefinition();

            // Temporary articles are linked to this position. Removed ones are flagged deleted,
            // and both lists go through StoringProcessor.
            foreach (var temporaryArticle in TemporaryArticles)
            {
                temporaryArticle.Position = this;
            }

            RemovedTemporaryArticles.ForEach(ta => ta.IsDeleted = true);

            StoringProcessor.HandleStorable(TemporaryArticles);
            StoringProcessor.HandleStorable(RemovedTemporaryArticles);


            // true marks a new position, which sends the article notification and clears IsNew.
            UpdateStatisticQuantities(true);
            UpdateDocuments();
        }

        /// <summary>
        /// Refreshes the computed properties, stores the position and its tax copy, and stores the
        /// account copy and its tax copy when present. Each stored object is also registered in the
        /// matching DataCollection collection. Errors are logged with this position and rethrown
        /// with their stack intact.
        /// </summary>
        private void StoreDefinition()
        {
            try
            {
                RefreshPropertiesWithGetter();
                DataCollection.CurrentInstance.GenericStorableController.Store(this);
                DataCollection.CurrentInstance.Positions.AddUnique(this);

                DataCollection.CurrentInstance.GenericStorableController.Store(Tax);
                DataCollection.CurrentInstance.PositionTaxCopies.AddUnique(Tax);
                DataCollection.CurrentInstance.TaxTexts.AddUniqueRange(Tax.Translations);

                if (Account != null)
                {
                    DataCollection.CurrentInstance.GenericStorableController.Store(Account);
                    DataCollection.CurrentInstance.PositionAccountCopies.AddUnique(Account);

                    if (Account.TaxCopy != null)
                    {
                        DataCollection.CurrentInstance.GenericStorableController.Store(Account.TaxCopy);
                        DataCollection.CurrentInstance.PositionAccountTaxCopies.AddUnique(Account.TaxCopy);
                        DataCollection.CurrentInstance.TaxTexts.AddUniqueRange(Account.TaxCopy.Translations);
                    }
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Same ownership takeover as Store, but it updates the existing records and deletes the
        /// working days and article and serial relations that were removed.
        /// </summary>
        public void Update()
        {
            WorkingDaysUsageVariation = WorkingDaysUsageVariation.UseOwnWorkingDays;

            var workingDayClone =
                WorkingDayController.CloneWorkingDays(WorkingDays.Where(wd =>
                    string.IsNullOrEmpty(wd.PositionHashcode)).ToList());

            WorkingDays.RemoveAll(wd => string.IsNullOrEmpty(wd.PositionHashcode));
            WorkingDays.AddRange(workingDayClone);

            foreach (WorkingDay wd in WorkingDays)
            {
                wd.Process = Process;
                wd.Position = this;
            }

            UpdateDefinition();
            // Only removed days owned by this position are deleted. Clearing the list afterwards
            // also drops removed inherited days without deleting them.
            DataCollection.CurrentInstance.GenericStorableController.Delete(
                RemovedWorkingDays.Where(p => p.PositionHashcode == Hashcode));

            RemovedWorkingDays.Clear();

            DataCollection.CurrentInstance.GenericStorableController.Save(WorkingDays);

            foreach (var temporaryArticle in TemporaryArticles)
            {
                temporaryArticle.Position = this;
            }
            
            RemovedTemporaryArticles.ForEach(ta => ta.IsDeleted = true);

            StoringProcessor.HandleStorable(TemporaryArticles);
            StoringProcessor.HandleStorable(RemovedTemporaryArticles);

            DeletePositionArticleRelations();
            DeletePositionSerialRelations();

            // false marks an existing position, so no notification is sent and IsNew is not
            // touched.
            UpdateStatisticQuantities(false);
            UpdateDocuments();
        }

        /// <summary>
        /// Assigning each property to itself runs its getter and passes the result through its
        /// setter. An unstored position is also marked new.
        /// </summary>
        public void RefreshPropertiesWithGetter()
        {
            Booked = Booked;
            BrokenQuantity = BrokenQuantity;
            SerialsPrecalculated = SerialsPrecalculated;
            DynamicUnit = DynamicUnit;
            Total = Total;
            TotalNet = TotalNet;
            CalculatedMargeTotal = CalculatedMargeTotal;
            HasForwardFollowUpConnection = HasForwardFollowUpConnection;
            HasBackwardFollowUpConnection = HasBackwardFollowUpConnection;
            FirstWorkingDay = FirstWorkingDay;
            LastWorkingDay = LastWorkingDay;

            if (!IsStored)
            {
                IsNew = true;
            }
        }

        /// <summary>
        /// Like StoreDefinition but issues updates, and does not register the objects in
        /// DataCollection. On the account branch it updates Account.Tax.
        /// </summary>
        public void UpdateDefinition()
        {
            try
            {
                RefreshPropertiesWithGetter();

                DataCollection.CurrentInstance.GenericStorableController.Update(this);
                
                DataCollection.CurrentInstance.GenericStorableController.Update(Tax);
                if (Account != null)
                {
                    DataCollection.CurrentInstance.GenericStorableController.Update(Account);

                    if (Account.Tax != null)
                    {
                        DataCollection.CurrentInstance.GenericStorableController.Update(Account.Tax);
                    }
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Adjusts the article summary of a mass article by the truncated ChargedAmount, according
        /// to the process variation. CONFIRMATION adds to BookedQuantity, INVOICE and
        /// PROFORMAINVOICE add to SoldQuantity, and DELIVERYNOTE subtracts from BookedQuantity.
        /// </summary>
        private void UpdateStatisticQuantities(bool isNewPosition, System.Text.StringBuilder mainQuery = null)
        {
            try
            {
                // Forces a period as decimal separator so the SQL appended below does not depend
                // on the current culture.
                System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
                nfi.NumberDecimalSeparator = ".";
                

                if (ArticleSummary != null &&
                    ArticleSummary.ManagementType == ArticleManagementType.MassArticle && _process.ProcessVariation != null &&
                    _process.ProcessVariation.Value == "CONFIRMATION")
                {
                    // The cast truncates any fractional amount. For example, 2.7 books 2.
                    ArticleSummary.BookedQuantity = ArticleSummary.BookedQuantity + (int) ChargedAmount;
                    ArticleSummary.HasChanged = true;
                    // With a mainQuery the summary is only marked changed here, and no SQL is
                    // appended for this case.
                    if (mainQuery == null)
                        StoringProcessor.HandleStorable(ArticleSummary);
                    ReservedQuantity = (int)ChargedAmount;
                }

                if (ArticleSummary != null &&
                    ArticleSummary.ManagementType == ArticleManagementType.MassArticle && _process.ProcessVariation != null)
                {
                    // Invoice and proforma invoice are treated alike. Both add the charged amount
                    // to SoldQuantity and reserve it on the position.
                    if (_process.ProcessVariation.Value == "INVOICE" || _process.ProcessVariation.Value == "PROFORMAINVOICE")
                    {
                        ArticleSummary.SoldQuantity = ArticleSummary.SoldQuantity + (int)ChargedAmount;
                        ArticleSummary.HasChanged = true;
                        if(mainQuery == null)
                            StoringProcessor.HandleStorable(ArticleSummary);
                        ReservedQuantity = (int)ChargedAmount;
                    }
                }

                if (ArticleSummary != null &&
                    ArticleSummary.ManagementType == ArticleManagementType.MassArticle && _process.ProcessVariation != null &&
                    _process.ProcessVariation.Value == "DELIVERYNOTE")
                {
                    // Example: BookedQuantity 10 and ChargedAmount 3.0 give 7, ReservedQuantity 0
                    // and DeliveredQuantity 3.
                    ArticleSummary.BookedQuantity = ArticleSummary.BookedQuantity - (int) ChargedAmount;
                    ArticleSummary.HasChanged = true;
                    // Without a mainQuery the summary is handed to StoringProcessor. With one, an
                    // UPDATE of BookedQuantity with the quoted hashcode is appended instead.
                    if (mainQuery == null)
                        StoringProcessor.HandleStorable(ArticleSummary);
                    else
                        mainQuery.AppendLine($"UPDATE articlesummaries SET BookedQuantity={ArticleSummary.BookedQuantity.ToString(nfi)}  WHERE SummaryHashcode='{ArticleSummary.Hashcode?.Replace("'", "''")}';");
                    ReservedQuantity = 0;
                    DeliveredQuantity = (int)ChargedAmount;
                }

                // Only new positions send the article notification and then clear IsNew. Any
                // exception is logged with this position and rethrown.
                if (isNewPosition)
                {
                    ReminderController.SendNotificationForArticleUsedAsPosition(DataCollection.CurrentInstance, this);
                    IsNew = false;
                }
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
        }
    }
}
